/*
 * Loads an exchange configuration XML and exposes its root element. It can start from a master
 * file that maps an exchange type to a config path, from a direct config path, or from an already
 * parsed document. Failures while loading the config are wrapped in ELoadExchangeCfg.
 */
using System;
using System.Xml;
using System.IO;

namespace Quaretix.InShop.DataExchange
{
	public class ExchangeConfig
	{
		private XmlNode _Configuration;
		private String _ExportCfg;

		/// <summary>
		/// The Path attribute is resolved against the master file's directory; Path.Combine keeps
		/// an absolute Path unchanged, and an empty one gives the directory itself. A missing type
		/// node throws EExchangeTypeNotFound, and errors loading the master file are not wrapped.
		/// </summary>
		public ExchangeConfig( String filename, string ExchangeType )
		{
			string workDir = Path.GetDirectoryName( filename );
			XmlDocument doc = new XmlDocument();
			doc.Load( filename );

			XmlNode node = Misc.General.StaticFunctions.GetNode( doc.DocumentElement, ExchangeType );
			if ( node == null ) throw new EExchangeTypeNotFound();
			_ExportCfg                 = (string) Misc.General.StaticFunctions.GetAttributeValue( node, "Path", typeof( string ), string.Empty );
			_ExportCfg = Path.Combine(workDir, _ExportCfg);

			LoadExchangeCfg();
		}

		public ExchangeConfig( String filename )
		{
			_ExportCfg = filename;
			LoadExchangeCfg();
		}

		/// <summary>
		/// ExportCfg stays null with this constructor.
		/// </summary>
		public ExchangeConfig( XmlDocument document )
		{
			LoadExchangeCfg( document );
		}

		public XmlNode Configuration
		{
			get
			{
				return _Configuration;
			}
		}
		private void LoadExchangeCfg( XmlDocument cfgDoc )
		{
			try
			{
				_Configuration = cfgDoc.DocumentElement;
			}
			catch ( Exception e )
			{
				throw new ELoadExchangeCfg( e );
			}
		}

		private void LoadExchangeCfg()
		{
			try
			{
				XmlDocument configDoc = new XmlDocument();
				configDoc.Load( _ExportCfg );
				_Configuration = configDoc.DocumentElement;
			}
			catch ( Exception e )
			{
				throw new ELoadExchangeCfg( e );
			}
		}

		public String ExportCfg
		{
			get
			{
				return _ExportCfg;
			}
		}
	}
}
