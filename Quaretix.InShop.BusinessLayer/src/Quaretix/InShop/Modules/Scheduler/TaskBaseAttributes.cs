/*
 * Holds the stored columns of a task as public fields, with IDTaskBase as the key that
 * GetPrimaryKey and SetPrimaryKey read and write.
 */
using Quaretix.InShop.MicroCore;

namespace Quaretix.InShop.Modules.Scheduler
{
    /// <summary>
    /// Stored fields of a task: what runs (its identifier) and its parameters.
    /// </summary>
    public class TaskBaseAttributes : BaseAttributes
    {
        public override int GetPrimaryKey()
        {
            return IDTaskBase;
        }

        public override void SetPrimaryKey(int Value)
        {
            IDTaskBase = Value;
        }

        /// <summary>
        /// Stays int.MinValue until SetPrimaryKey assigns a key.
        /// </summary>
        public int IDTaskBase = int.MinValue;
        public string TaskIdent = string.Empty;
        public int Num1 = int.MinValue;
        public int Num2 = int.MinValue;
        public int Num3 = int.MinValue;
        /// <summary>
        /// The string fields start empty, not null.
        /// </summary>
        public string Str1 = string.Empty;
        public string Str2 = string.Empty;
        public string Str3 = string.Empty;
    }
}
