/*
 * Holds the result record of one exchange run and the exception types used by data exchange.
 * ExchangeInfo carries the exchange type, method, mode, finish state, any error and the missing
 * UIDs. Each exception class only forwards a message and, where given, an inner exception to
 * System.Exception.
 */
using System;
using System.Collections.Generic;

namespace Quaretix.InShop.DataExchange
{
	public class ExchangeInfo
	{
		public string ExchangeType;

		public EnumExchangeMethod Method;

		public Quaretix.InShop.DataTransfer.EnumExchangeMode Mode;

		public EnumFinishState FinishState;
		public Exception Error;

        /// <summary>
        /// UIDs reported as missing; stays null unless something assigns a list.
        /// </summary>
        public List<String> MissingUIDs;

        /// <summary>
        /// Case-insensitive substring test. For example, ExchangeType 'OrderExport' with agend
        /// 'order' gives true. A null ExchangeType gives false, while a null agend throws
        /// NullReferenceException.
        /// </summary>
        public bool ForAgend(string agend)
		{
			if ( ExchangeType != null )
			{
				if ( ExchangeType.ToUpper().Contains( agend.ToUpper()) )
				{
					return true;
				}
			}
			return false;
		}
	}

	public class EExchangeTypeNotFound : Exception
	{
		public EExchangeTypeNotFound() { }
		/// <summary>
		/// Wrapping constructor: it copies the inner message so Message matches the wrapped error,
		/// and keeps the original as InnerException. A null e throws NullReferenceException before
		/// the base call.
		/// </summary>
		public EExchangeTypeNotFound( Exception e ) : base( e.Message, e ) { }
		public EExchangeTypeNotFound( string message ) : base( message ) { }
	}

	public class ELoadExchangeCfg : Exception
	{
		public ELoadExchangeCfg() { }
		public ELoadExchangeCfg( Exception e ) : base( e.Message, e ) { }
		public ELoadExchangeCfg( string message ) : base( message ) { }
	}

	public class EEXchangeModeNotSupported : Exception
	{
		public EEXchangeModeNotSupported() { }
		public EEXchangeModeNotSupported( Exception e ) : base( e.Message, e ) { }
		public EEXchangeModeNotSupported( string message ) : base( message ) { }
	}

	/// <summary>
	/// Can only wrap another exception, since there is no message-only constructor.
	/// </summary>
	public class EXmlReadDocumentHeader : Exception
	{
		public EXmlReadDocumentHeader( Exception e ) : base( e.Message, e ) { }
	}

	public class EISObjectTypeNotExists : Exception
	{
		public EISObjectTypeNotExists( Exception e ) : base( e.Message, e ) { }
		public EISObjectTypeNotExists( string message ) : base( message ) { }
	}

	public class ECSVReadConfig : Exception
	{
		public ECSVReadConfig( Exception e ) : base( e.Message, e ) { }
		public ECSVReadConfig( string message ) : base( message ) { }
	}

	public class EXmlReadObjectIdentity : Exception
	{
		public EXmlReadObjectIdentity( string message ) : base( message ) { }
	}

	public class EXmlConfigurePropertyNotExists : Exception
	{
		public EXmlConfigurePropertyNotExists( string message ) : base( message ) { }
	}

	public class EXmlPropertyHasNotSetMethod : Exception
	{
		public EXmlPropertyHasNotSetMethod( string message ) : base( message ) { }
	}

	public class EXmlProcedureDisabledForCollection : Exception
	{
		public EXmlProcedureDisabledForCollection( string message ) : base( message ) { }
	}

	public class EXmlConfigMissing : Exception
	{
		public EXmlConfigMissing( string message ) : base( message ) { }
	}
	public class ECommunicationSettingError : Exception
	{
		public ECommunicationSettingError() { }
		public ECommunicationSettingError( string message ) : base( message ) { }
	}

	public class ERemoteExchangeRunning : Exception
	{
		public ERemoteExchangeRunning( string message ) : base( message ) { }
	}

	public class ELocalExchangeRunning : Exception
	{
		public ELocalExchangeRunning( string message ) : base( message ) { }
	}

	public class EPreImportMethodFailed : Exception
	{
		public EPreImportMethodFailed( string message ) : base( message ) { }
		/// <summary>
		/// Keeps the original failure as InnerException alongside a custom message.
		/// </summary>
		public EPreImportMethodFailed( string message, Exception InnerException ) : base( message, InnerException ) { }
	}

	public class ETransformDataFailed : Exception
	{
		public ETransformDataFailed(string message) : base(message) { }
		public ETransformDataFailed( string message, Exception InnerException ) : base( message, InnerException ) { }
	}

	public class UserMessageException : Exception
	{
		public UserMessageException( string Message ) : base( Message ) { }
	}
}
