/*
 * Lets the user pick a swept-path entity's hatch colour, with colours passed to and from the
 * palette as colour index numbers. A read converts the entity's stored RGB to the nearest index
 * with EntityColor.LookUpAci. A write turns the chosen index into RGB with LookUpRgb and stores it
 * through MiteroUtils.ColorFromTrueColor. Because the entity holds RGB, a colour with no exact
 * index is shown as the closest index. Like the other hatch entries, this one is enabled only
 * while the hatch bit is set.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Brimerix.OPM;
using System;
using System.Runtime.InteropServices;

namespace UiConnector
{
	[ProgId("OPMZenvaNex.CustomProperty.17")]
	[Guid("0120eedf-2ca1-4556-a0fc-0167e2bcd2b9")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2))]
	[ComVisible(true)]
	public class HatchColorProperty : BasicProperty, IDynamicProperty2
	{
		IDynamicPropertyNotify2 m_pSink;

		public HatchColorProperty()
		{
			GroupProperty = EPropertyGroup.eOpmCategoryNameHatch;
		}
		#region IDynamicProperty method implementation
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("0120eedf-2ca1-4556-a0fc-0167e2bcd2b9");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MiteroUiStrings.Instance().SweptPathPropertyHatchColor;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Greyed out unless the object is a swept-path entity whose analysis type has the
			// hatch bit.
			bEnabled = 0;

			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			ObjectId selected = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);

			if (selected.IsNull)
				return;

			using (Transaction Txn = doc.Database.TransactionManager.StartTransaction())
			{
				try
				{
					VelvoTix.ZenvaNexEntityMgd pSweptPath =
						Txn.GetObject(selected, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;

					if (pSweptPath != null)
						bEnabled = (((int)pSweptPath.analysisType() & (int)VelvoTix.EAnalysisType.eHatchAnalysis) == (int)VelvoTix.EAnalysisType.eHatchAnalysis) ? 1 : 0;
				}
				finally
				{
					Txn.Commit();
				}
			}
		}

		public void IsPropertyReadOnly(out int bReadonly)
		{
			bReadonly = 0;
		}

		public void GetDescription(out string szName)
		{
			szName = MiteroUiStrings.Instance().SweptPathPropertyHatchColor;
		}

		public void GetCurrentValueName(out string szName)
		{
			// Names the value kind for this colour entry. It pairs with the VT_USERDEFINED type
			// below, and the data itself travels as an int colour index.
			szName = "ACAD_COLOR";
		}

		public void GetCurrentValueType(out ushort varType)
		{
			varType = (ushort)VarEnum.VT_USERDEFINED;
		}

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			// 256 is the value returned when the object cannot be read as a swept-path entity.
			pVarData = 256;

			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			ObjectId selected = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);

			if (selected.IsNull)
				return;

			using (Transaction Txn = doc.Database.TransactionManager.StartTransaction())
			{
				try
				{
					VelvoTix.ZenvaNexEntityMgd pSweptPath =
						Txn.GetObject(selected, OpenMode.ForRead) as VelvoTix.ZenvaNexEntityMgd;

					if (pSweptPath != null)
						pVarData = (int)EntityColor.LookUpAci(pSweptPath.hatchColor().Red, pSweptPath.hatchColor().Green, pSweptPath.hatchColor().Blue);
				}
				finally
				{
					Txn.Commit();
				}
			}
		}

		public void SetCurrentValueData(object pUnk, object varData)
		{
			// Unboxed as int before anything else, so a value of another boxed type throws
			// InvalidCastException before the document is locked.
			int iIndexColor = (int)varData;

			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			ObjectId selected = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);

			if (selected.IsNull)
				return;

			// Changing the entity from the property entry requires the document lock.
			using (DocumentLock DocLock = doc.LockDocument()) // Lock doc
			{
				using (Transaction Txn = doc.Database.TransactionManager.StartTransaction())
				{
					try
					{
						// LookUpRgb returns the index's colour as a packed RGB int, which
						// ColorFromTrueColor converts for setHatchColor.
						int rgb = EntityColor.LookUpRgb((byte)iIndexColor);

						VelvoTix.ZenvaNexEntityMgd pSweptPath =
							Txn.GetObject(selected, OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;

						if (pSweptPath != null && iIndexColor <= 255)
							pSweptPath.setHatchColor(MiteroUtils.ColorFromTrueColor(rgb));
					}
					finally
					{
						// Committed in finally, so the transaction ends whether or not the object
						// was a swept-path entity.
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
