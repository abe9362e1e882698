using System;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Quaretix.InShop.Designer.Modules.Actions
{
    /// <summary>
    /// Base of the modules' method invokers: InvokeMethod calls the public instance method of the
    /// derived class that has the given name and takes the given arguments (overloads are told
    /// apart by the argument count, then by the argument types). A method the invoker lacks is a
    /// message the module does not handle: nothing is called and the result is null.
    /// </summary>
    public class ModuleMethodInvoker
    {
        public object InvokeMethod(string methodName, params object[] parameters)
        {
            return Invoke(this, methodName, parameters);
        }

        /// <summary>
        /// Calls target's public instance method methodName with parameters (null: none); returns
        /// its result, null for a void or missing method. An exception of the method is rethrown
        /// as it is.
        /// </summary>
        public static object Invoke(object target, string methodName, object[] parameters)
        {
            if (parameters == null) parameters = new object[0];
            MethodInfo method = FindMethod(target.GetType(), methodName, parameters);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, parameters);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }

        private static MethodInfo FindMethod(Type type, string methodName, object[] parameters)
        {
            foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (method.Name != methodName) continue;
                ParameterInfo[] formal = method.GetParameters();
                if (formal.Length != parameters.Length) continue;
                bool fits = true;
                for (int i = 0; i < formal.Length && fits; i++)
                {
                    Type formalType = formal[i].ParameterType;
                    if (parameters[i] == null)
                        fits = !formalType.IsValueType || Nullable.GetUnderlyingType(formalType) != null;
                    else
                        fits = formalType.IsInstanceOfType(parameters[i]);
                }
                if (fits) return method;
            }
            return null;
        }
    }
}
