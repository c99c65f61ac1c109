/*
 * Works like the hatch colour entry, but reads and writes the view colour of a swept-path graph
 * object and sits in the graph category. A read maps the stored RGB to the nearest colour index. A
 * write maps the chosen index back to RGB inside a document lock and a transaction. The entry is
 * always enabled because it checks no flag on the object.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Brimerix.OPM;
using System;
using System.Runtime.InteropServices;

namespace UiConnector
{
	[ProgId("OPMZenvaNex.CustomProperty.18")]
	[Guid("d1a800f4-b8b6-4534-a402-7770dadaf145")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2))]
	[ComVisible(true)]
	public class GraphColorProperty : BasicProperty, IDynamicProperty2
	{
		IDynamicPropertyNotify2 m_pSink;

		public GraphColorProperty()
		{
			// Places the entry in the graph group, apart from the hatch entries.
			GroupProperty = EPropertyGroup.eOpmCategoryNameGraph;
		}
		#region IDynamicProperty method implementation
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("d1a800f4-b8b6-4534-a402-7770dadaf145");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MiteroUiStrings.Instance().SweptPathPropertyGraphColor;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// No object is inspected, so the colour stays editable for any selection.
			bEnabled = 1;
		}

		public void IsPropertyReadOnly(out int bReadonly)
		{
			bReadonly = 0;
		}

		public void GetDescription(out string szName)
		{
			szName = MiteroUiStrings.Instance().SweptPathPropertyGraphColor;
		}

		public void GetCurrentValueName(out string szName)
		{
			szName = "ACAD_COLOR";
		}

		public void GetCurrentValueType(out ushort varType)
		{
			varType = (ushort)VarEnum.VT_USERDEFINED;
		}

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			// 256 stays as the value when the object does not resolve to a graph object.
			pVarData = 256;

			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			ObjectId selected = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);

			if (selected.IsNull)
				return;

			using (Transaction Txn = doc.Database.TransactionManager.StartTransaction())
			{
				try
				{
					VelvoTix.ZenvaNexGraphMgd pSweptPathGraph =
						Txn.GetObject(selected, OpenMode.ForRead) as VelvoTix.ZenvaNexGraphMgd;

					if (pSweptPathGraph != null)
						pVarData = (int)EntityColor.LookUpAci(pSweptPathGraph.viewColor().Red, pSweptPathGraph.viewColor().Green, pSweptPathGraph.viewColor().Blue);
				}
				finally
				{
					Txn.Commit();
				}
			}
		}

		public void SetCurrentValueData(object pUnk, object varData)
		{
			// Unboxed as int, so a value of another boxed type throws InvalidCastException before
			// the document is locked.
			int iIndexColor = (int)varData;

			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			ObjectId selected = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);

			if (selected.IsNull)
				return;

			// Writing the graph's colour from the property entry requires the document lock.
			using (DocumentLock DocLock = doc.LockDocument()) // Lock doc
			{
				using (Transaction Txn = doc.Database.TransactionManager.StartTransaction())
				{
					try
					{
						// The index becomes a packed RGB int, which ColorFromTrueColor converts
						// for setViewColor.
						int rgb = EntityColor.LookUpRgb((byte)iIndexColor);

						VelvoTix.ZenvaNexGraphMgd pSweptPathGraph =
							Txn.GetObject(selected, OpenMode.ForWrite) as VelvoTix.ZenvaNexGraphMgd;

						if (pSweptPathGraph != null && iIndexColor <= 255)
							pSweptPathGraph.setViewColor(MiteroUtils.ColorFromTrueColor(rgb));
					}
					finally
					{
						// Committed in finally, so the transaction ends whether or not the cast
						// found a graph object.
						Txn.Commit();
					}
				}
			}
		}

		public void Connect(object pSink)
		{
			m_pSink = (IDynamicPropertyNotify2)pSink;
		}

		public void Disconnect()
		{
			m_pSink = null;
		}
		#endregion
	}
}
