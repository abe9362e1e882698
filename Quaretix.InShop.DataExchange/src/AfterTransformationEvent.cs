using System;
using System.Linq;

namespace Quaretix.InShop.DataExchange
{
    /// <summary>
    /// Args for after transformation event
    /// </summary>
    internal class AfterTransformationEventArgs:EventArgs
    {
        /// <summary>
        /// Set by the handler or the raiser of the after-transformation event to carry the exchange
        /// result.
        /// </summary>
        private EnumFinishState _result;
        /// <summary>
        /// Insert result from state
        /// </summary>
        public EnumFinishState Result
        {
            get
            {
                return _result;
            }
            set
            {
                _result = value;
            }
        }
        
    }


    /// <summary>
    /// Before transformation argumets record
    /// </summary>
    internal class BeforeTransformationEventArgs : EventArgs
    {
        public string TransformationName;
        public bool Cancel;
    }

    /// <summary>
    /// Raised before a transformation starts; the arguments carry no data.
    /// </summary>
    internal delegate void BeforeTransformationDelegate(object sender, BeforeTransformationEventArgs args);

    internal delegate void AfterTransformationDelegate(object sender, AfterTransformationEventArgs args);

}
