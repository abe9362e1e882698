/*
 * Runs the configured XSL transformations as one exchange action and reports each transformation
 * as its own sub-action. Load sets the step count from the transformation list and builds a
 * matching table of entries. ProcessAction hands the list to an XslTransformWorker, whose before
 * and after events open and close the sub-actions. The worker's error and messages are copied back
 * into Error and Notes.
 */
using System;
using System.Collections.Generic;
using Quaretix.InShop.DataTransfer;

namespace Quaretix.InShop.DataExchange
{
    class XslTransformAction : BaseExchangeAction
    {
        private List<MainExchanger.ObjectTable> _Table = null;
        /// <summary>
        /// Built lazily: the first read calls Load, which fills the table and also sets the step
        /// count.
        /// </summary>
        public List<MainExchanger.ObjectTable> Table
        {
            get
            {
                if (_Table == null)
                    Load();
                return _Table;
            }
        }

        UserData _UserData = null;
        ExchangeConfig _ExchCfg = null;
     
        public XslTransformAction(UserData UserData)
        {
            _UserData = UserData;
        }

        protected override void Load()
        {
            // One step per transformation; an empty list gives a count of zero and an empty table.
            _Count = _UserData.XslTransformations.Count;
            if (_Table == null)
                _Table = createObjectTable();
            base.Load();

        }


        /// <summary>
        /// Each entry copies the name and description of one transformation and gets a fresh Guid,
        /// in list order. The capacity uses _Count, which Load sets just before.
        /// </summary>
        private List<MainExchanger.ObjectTable> createObjectTable()
        {
            List<MainExchanger.ObjectTable> ReturnVal = new List<MainExchanger.ObjectTable>(_Count);
            MainExchanger.ObjectTable ExchObj = null;

            foreach (XslTransformationData Transformation in _UserData.XslTransformations)
            {
                ExchObj = new MainExchanger.ObjectTable();
                ExchObj.ConfigName = Transformation.Name;
                ExchObj.Description = Transformation.Description;
                ExchObj.guid = Guid.NewGuid();
                ReturnVal.Add(ExchObj);
            }

            return ReturnVal;

        }

        protected override EnumFinishState ProcessAction()
        {
            XslTransformWorker worker = new XslTransformWorker();
            try
            {
                worker.BeforeTransformation += new BeforeTransformationDelegate(Worker_BeforeTransformation);
                worker.AfterTransformation += new AfterTransformationDelegate(Worker_AfterTransformation);
                worker.AllowLongPathNames = _UserData.AllowLongPathNames;
                worker.XslInputDir = _UserData.XslInputDir;
                // An empty input or output directory falls back to OutputDir, so by default the
                // transformations read from and write to the export folder.
                if (string.IsNullOrEmpty(worker.XslInputDir)) worker.XslInputDir = _UserData.OutputDir;
                worker.XslTransformationTemplatesDir = _UserData.XslTransformationTemplatesDir;
                worker.XslOutputDir = _UserData.XslOutputDir;
                if (string.IsNullOrEmpty(worker.XslOutputDir)) worker.XslOutputDir = _UserData.OutputDir;
                worker.DateFrom = _UserData.DateChanged;

                EnumFinishState fs = worker.ProcessTransformations(_UserData.XslTransformations);
                if (fs == EnumFinishState.Error)
                    Error = worker.Error;
                foreach (string message in worker.Messages)
                    Notes.Add(message);
                return fs;
            }
            finally
            {
                // Removing a new delegate instance works because delegates compare by target and
                // method. The finally block detaches the handlers even when ProcessTransformations
                // throws.
                worker.BeforeTransformation -= new BeforeTransformationDelegate(Worker_BeforeTransformation);
                worker.AfterTransformation -= new AfterTransformationDelegate(Worker_AfterTransformation);
            }
                
               

        }

        void Worker_BeforeTransformation(object sender, BeforeTransformationEventArgs args)
        {
            // Opens a sub-action named after the transformation with a total of 50; the cancel
            // flag is written straight into args.Cancel.
            Next(args.TransformationName, 50, EnumFinishState.Finished, out args.Cancel);
        }

        void Worker_AfterTransformation(object sender, AfterTransformationEventArgs args)
        {
            // Closes the sub-action opened in Worker_BeforeTransformation, using the worker's
            // result for that transformation.
            RunFinishSubAction(args.Result);
        }
    }
}
