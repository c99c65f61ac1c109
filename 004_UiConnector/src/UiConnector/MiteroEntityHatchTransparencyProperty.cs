/*
 * Edits a swept-path entity's hatch transparency as a whole number. The entity stores a double,
 * which is shown as a short. A write accepts only 0 to 100 and converts the value back to double
 * before storing it. Like the other hatch entries, this one is enabled only while the analysis
 * type has the hatch bit. Each call opens its own transaction, and a write also locks the
 * document.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Brimerix.OPM;
using System;
using System.Runtime.InteropServices;

namespace UiConnector
{
	[ProgId("OPMZenvaNex.CustomProperty.16")]
	[Guid("6e3b98af-5315-4206-b3ac-d19e9492205b")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2))]
	[ComVisible(true)]
	public partial class MiteroEntityHatchTransparencyProperty : BasicProperty, IDynamicProperty2
	{
		IDynamicPropertyNotify2 m_pSink;

		public MiteroEntityHatchTransparencyProperty()
		{
			GroupProperty = EPropertyGroup.eOpmCategoryNameHatch;
		}
		#region IDynamicProperty method implementation
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("6e3b98af-5315-4206-b3ac-d19e9492205b");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MiteroUiStrings.Instance().SweptPathPropertyTransparencyHatch;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Greyed out by default. Only a swept-path entity with the hatch bit set enables it.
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
			szName = MiteroUiStrings.Instance().SweptPathPropertyTransparencyHatch;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			// A 16-bit integer, matching the Convert.ToInt16 used when reading and writing.
			varType = (ushort)VarEnum.VT_I2;
		}

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			// Zero is shown when the object cannot be resolved or is not a swept-path entity.
			pVarData = 0;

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
						pVarData = Convert.ToInt16(pSweptPath.hatchTransparency());
				}
				finally
				{
					Txn.Commit();
				}
			}
		}

		public void SetCurrentValueData(object pUnk, object varData)
		{
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
			ObjectId selected = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);

			if (selected.IsNull)
				return;

			// Convert.ToInt16 throws OverflowException for input beyond the short range, such as
			// 40000, before the range check runs.
			short value = Convert.ToInt16(varData);
			// Values outside 0 to 100 are ignored without notice: 150 or -5 leave the entity
			// unchanged, while 40 is stored as 40.0.
			if (value > 100 || value < 0)
				return;

			// Writing from the property entry needs the document locked around the transaction.
			using (DocumentLock DocLock = doc.LockDocument()) // Lock doc
			{
				using (Transaction Txn = doc.Database.TransactionManager.StartTransaction())
				{
					try
					{
						VelvoTix.ZenvaNexEntityMgd pSweptPath =
							Txn.GetObject(selected, OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;

						if (pSweptPath != null)
							pSweptPath.setHatchTransparency(Convert.ToDouble(value));
					}
					finally
					{
						// Committed in finally, so the transaction ends whether or not the cast
						// found a swept-path entity.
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
