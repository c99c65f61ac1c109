/*
 * Shows a swept-path entity's hatch pattern as a drop-down entry and writes the chosen pattern
 * back to the entity as a plain string. The choices are the pattern names that
 * MiteroUtils.HatchPatterns returns for the active drawing. GetNumPropertyValues fills
 * m_hatchPatterns, and the name and data lookups then index into that list, so they must run after
 * it. Before that call, or after Disconnect, they return empty strings. The entry is enabled only
 * while the entity's analysis type has the hatch bit.
 */
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Brimerix.OPM;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace UiConnector
{
	[ProgId("OPMZenvaNex.CustomProperty.14")]
	[Guid("8b7406be-47cb-45a4-a09a-cdd0ed30ca57")]
	[ClassInterface(ClassInterfaceType.None)]
	[ComDefaultInterface(typeof(Brimerix.OPM.IDynamicProperty2))]
	[ComVisible(true)]
	public partial class HatchPatternsProperty : BasicProperty, IDynamicEnumProperty, IDynamicProperty2
	{
		/// <summary>
		/// Notify sink received in Connect and released in Disconnect.
		/// </summary>
		IDynamicPropertyNotify2 m_pSink;
		/// <summary>
		/// Cached pattern names, refilled by GetNumPropertyValues; position i is the i-th choice
		/// offered.
		/// </summary>
		List<string> m_hatchPatterns = new List<string>();

		public HatchPatternsProperty()
		{
			GroupProperty = EPropertyGroup.eOpmCategoryNameHatch;
		}
		#region IDynamicProperty method implementation
		public void GetGUID(out Guid propGUID)
		{
			// Must stay identical to the class's Guid attribute.
			propGUID = new Guid("8b7406be-47cb-45a4-a09a-cdd0ed30ca57");
		}

		public void GetDisplayName(out string szName)
		{
			szName = MiteroUiStrings.Instance().SweptPathPropertyPatternsHatch;
		}

		public void IsPropertyEnabled(object pUnk, out int bEnabled)
		{
			// Stays 0 (greyed out) for a null id or for an object that is not a swept-path entity.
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

					// The AND keeps only the hatch bit. With flags X|HATCH it leaves HATCH, the
					// comparison holds and the entry is enabled. With X alone it gives 0.
					if (pSweptPath != null)
						bEnabled = (((int)pSweptPath.analysisType() & (int)VelvoTix.EAnalysisType.eHatchAnalysis) == (int)VelvoTix.EAnalysisType.eHatchAnalysis) ? 1 : 0;
				}
				finally
				{
					// Committed in finally so the read transaction always ends, also when
					// GetObject throws.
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
			szName = MiteroUiStrings.Instance().SweptPathPropertyPatternsHatch;
		}

		public void GetCurrentValueType(out ushort varType)
		{
			varType = (ushort)VarEnum.VT_BSTR;
		}

		public void GetCurrentValueData(object pUnk, ref object pVarData)
		{
			pVarData = string.Empty;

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
						pVarData = pSweptPath.hatchPattern();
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


			// Changing the database from the property entry needs the document lock, held until
			// the transaction has committed.
			using (DocumentLock DocLock = doc.LockDocument()) // Lock doc
			{
				using (Transaction Txn = doc.Database.TransactionManager.StartTransaction())
				{
					try
					{
						VelvoTix.ZenvaNexEntityMgd pSweptPath =
							Txn.GetObject(selected, OpenMode.ForWrite) as VelvoTix.ZenvaNexEntityMgd;

						if (pSweptPath != null)
							pSweptPath.setHatchPattern((string)varData);
					}
					finally
					{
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
			// Clearing the cache makes the lookups return empty until GetNumPropertyValues runs
			// again.
			m_hatchPatterns.Clear();
			m_pSink = null;
		}
		#endregion

		#region IDynamicEnumProperty method implementation

		/// <summary>
		/// The explicit interface members forward to the public lookups, so both call paths share
		/// one bounds check.
		/// </summary>
		void IDynamicEnumProperty.GetPropValueName(long index, out string valueName)
		{
			GetPropValueName(index, out valueName);
		}

		void IDynamicEnumProperty.GetPropValueData(long index, ref object varData)
		{
			GetPropValueData(index, ref varData);
		}
		#endregion

		public void GetNumPropertyValues(out long numValues)
		{
			Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;

			m_hatchPatterns.Clear();
			// The out argument replaces the field with a new list, so the count reflects only the
			// patterns found by this call.
			MiteroUtils.HatchPatterns(doc.Database, out m_hatchPatterns);

			numValues = m_hatchPatterns.Count;
		}

		public void GetPropValueName(long index, out string valueName)
		{
			valueName = string.Empty;

			// An index past the end gives an empty name instead of throwing. With 3 patterns,
			// index 3 returns empty.
			if (index >= m_hatchPatterns.Count)
				return;

			valueName = m_hatchPatterns[(int)index];
		}

		public void GetPropValueData(long index, ref object varData)
		{
			varData = string.Empty;

			if (index >= m_hatchPatterns.Count)
				return;

			// The data is the pattern name itself, which SetCurrentValueData later passes to
			// setHatchPattern.
			varData = m_hatchPatterns[(int)index];
		}
	}
}
