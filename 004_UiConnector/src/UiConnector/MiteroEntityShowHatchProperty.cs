/*
 * Shows whether a swept-path entity's hatch is on as a check box, backed by one bit of its
 * analysis type. A read tests that bit. A write sets or clears only that bit and keeps the others,
 * inside a document lock and a transaction. The other hatch entries test the same bit to decide
 * whether they are enabled.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Brimerix.OPM;
using System;
using System.Runtime.InteropServices;

namespace UiConnector
{
	[ProgId("OPMZenvaNex.CustomProperty.15")]
	[Guid("7d6a0dbe-dd55-4a36-8f27-b6042fd64a54")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2))]
	[ComVisible(true)]
	public partial class MiteroEntityShowHatchProperty : BasicProperty, IDynamicProperty2
	{
		IDynamicPropertyNotify2 m_pSink;

		public MiteroEntityShowHatchProperty()
		{
			GroupProperty = EPropertyGroup.eOpmCategoryNameHatch;
		}
		#region IDynamicProperty method implementation
		public void GetGUID(out Guid propGUID)
		{
			propGUID = new Guid("7d6a0dbe-dd55-4a36-8f27-b6042fd64a54");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MiteroUiStrings.Instance().SweptPathPropertyShowHatch;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Always enabled, so the hatch can be switched back on while the other hatch entries
			// are greyed out.
			bEnabled = 1;
		}

		public void IsPropertyReadOnly(out int bReadonly)
		{
			bReadonly = 0;
		}

		public void GetDescription(out string szName)
		{
			szName = MiteroUiStrings.Instance().SweptPathPropertyShowHatch;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			varType = (ushort)VarEnum.VT_BOOL;
		}

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			// False is shown when the object cannot be resolved or is not a swept-path entity.
			pVarData = false;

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

					// The comparison yields a bool, which matches the VT_BOOL type reported above.
					if (pSweptPath != null)
						pVarData = (((int)pSweptPath.analysisType() & (int)VelvoTix.EAnalysisType.eHatchAnalysis) == (int)VelvoTix.EAnalysisType.eHatchAnalysis);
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

			// Writing to the drawing from the property entry requires the document lock.
			using (DocumentLock DocLock = doc.LockDocument()) // Lock doc
			{
				using (Transaction Txn = doc.Database.TransactionManager.StartTransaction())
				{
					try
					{
						VelvoTix.ZenvaNexEntityMgd pSweptPath =
							Txn.GetObject(selected, OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;

						if (pSweptPath != null)
						{
							int analysisType = (int)pSweptPath.analysisType();

							// OR adds the hatch bit, and AND with its complement removes it. With
							// flags X|HATCH, false gives X. With X, true gives X|HATCH. Other bits
							// are untouched.
							if ((bool)varData)
								analysisType |= (int)VelvoTix.EAnalysisType.eHatchAnalysis;
							else
								analysisType &= ~((int)VelvoTix.EAnalysisType.eHatchAnalysis);

							// The int is cast back to the enum, so the other analysis flags are
							// stored unchanged.
							pSweptPath.setAnalysisType((VelvoTix.EAnalysisType)analysisType);
						}
					}
					finally
					{
						// Committed in finally, so the transaction ends whether or not the object
						// resolved to a swept-path entity.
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
