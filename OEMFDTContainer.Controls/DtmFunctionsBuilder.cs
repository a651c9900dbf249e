/*
 * Turns FDT functions XML into a DtmFunctionsHelper tree. The FDTValidator checks the text first.
 * FDT/Functions is then looked up with ns bound to the device functions schema, and if that fails,
 * with ns bound to the channel functions schema. No match, or a failure building the tree, throws
 * an Exception carrying resource text.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Xml;

using OEMFDTContainer.Runtime;

namespace OEMFDTContainer.Controls {
	internal class DtmFunctionsBuilder {
		private DtmFunctionsHelper m_functionDefinitions;
		private FDTValidator m_validator;

		private static ResourceManager m_resourceManager;

		internal DtmFunctionsBuilder(string fdtXmlFunctions, FDTValidator validator) {
			m_validator = validator;
			GenerateData( fdtXmlFunctions );
		}

		internal void GenerateData(string FDTXmlFunctions) {
			XmlNamespaceManager namespaceManager;
			XmlDocument xmlDoc = m_validator.ValidateXmlDataDocument( FDTXmlFunctions, out namespaceManager );

			// The prefixes are added to the manager returned by the validator.
			namespaceManager.AddNamespace( "ns", "x-schema:DTMFunctionsSchema.xml" );
			namespaceManager.AddNamespace( "fdt", "x-schema:FDTDataTypesSchema.xml" );
			namespaceManager.AddNamespace( "appId", "x-schema:FDTApplicationIdSchema.xml" );
		
			string xpath = "ns:FDT/ns:Functions";
			XmlElement node = (XmlElement)xmlDoc.SelectSingleNode( xpath, namespaceManager );

			if ( node == null ) {
				// A fresh manager on the same NameTable, so ns is bound only to the channel
				// schema.
				namespaceManager = new XmlNamespaceManager( xmlDoc.NameTable );

				namespaceManager.AddNamespace( "ns", "x-schema:DTMChannelFunctionsSchema.xml" );
				namespaceManager.AddNamespace( "fdt", "x-schema:FDTDataTypesSchema.xml" );
				namespaceManager.AddNamespace( "appId", "x-schema:FDTApplicationIdSchema.xml" );

				node = (XmlElement)xmlDoc.SelectSingleNode( xpath, namespaceManager );

				if ( node == null ) {
					throw new Exception( GetResString("DTMFunctionMenuCtrl002") );
				}
			}

			try {
				m_functionDefinitions = new DtmFunctionsHelper( node, namespaceManager );
			}
			catch ( Exception e ) {
				// Wraps any parse failure with DTMFunctionMenuCtrl003 and keeps it as the inner
				// exception.
				throw new Exception ( GetResString("DTMFunctionMenuCtrl003"), e );
			}
			return;
		}


		#region Public Properties

		internal DtmFunctionsHelper Functions {
			get { return m_functionDefinitions; }
		}

		#endregion

		/// <summary>
		/// Uses the same "##" fallback as the control's GetResString.
		/// </summary>
		private string GetResString(string resId) {
			if ( m_resourceManager == null ) {
				m_resourceManager = new ResourceManager( "OEMFDTContainer.Controls.Resources.VisualControls", Assembly.GetExecutingAssembly() );
			}

			string ret = "##" + m_resourceManager.BaseName + ":" + resId;
			try {
				ret = m_resourceManager.GetString(resId) ?? ret;
			}
			catch {
				//resource wasn't found
			}
			return ret; 
		}
	}
}
