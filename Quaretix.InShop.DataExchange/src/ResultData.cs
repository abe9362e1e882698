/*
 * Defines two EventArgs payloads: ResultData carries an operation's finish state, phase, error
 * table, exception, missing UIDs and user state, and DebugEventArgs carries a single debug
 * message.
 */
using System;
using System.Collections.Generic;


using System.Data;


namespace Quaretix.InShop.DataExchange
{
	/// <summary>
	/// Event arguments to inform about major operations progress 
	/// </summary>
	public class ResultData : EventArgs
	{

        public DataTable Errors;
        public Exception Error;
		public EnumFinishState Result;
		public string Phase;
        public object UserState;
        public List<String> MissingUIDs;
		
		
		public ResultData(){
		}

	}

    public class DebugEventArgs : EventArgs
    {
        public string Message;
    }

}
