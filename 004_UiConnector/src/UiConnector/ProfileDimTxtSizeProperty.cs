/*
 * Exposes the dimension text size of a vehicle profile block as a numeric (double) entry in the
 * property palette. IsPropertyEnabled shows the entry only for objects whose extension dictionary
 * holds a profile. GetCurrentValueData reports the stored size. SetCurrentValueData stores the
 * absolute value of the entry, writes the profile back, and asks UpdateProfileBlockTableRecord for
 * a full rebuild before redrawing. Each call resolves the COM object against the active document's
 * database and runs in its own transaction.
 */
namespace UiConnector;

using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

using Brimerix.OPM;

[Guid("2b8e5858-067f-43f3-a843-d98ce51b291a")]
[ClassInterface(ClassInterfaceType.None)]
[ProgId("OPMZenvaNex.CustomProperty.30")]
[ComDefaultInterface(typeof(IDynamicProperty2))]
[ComVisible(true)]
public partial class ProfileDimTxtSizeProperty : BasicProperty, IDynamicProperty2
{
	private IDynamicPropertyNotify2 m_pSink = null;

	public ProfileDimTxtSizeProperty()
	{
		// Places the entry in the profile category alongside the colour and text size entries.
		GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
	}

	public void GetGUID(out Guid propGUID)
	{
		propGUID = new("2b8e5858-067f-43f3-a843-d98ce51b291a");
	}

	public void GetDisplayName(out string szName)
	{
		szName = MiteroUiStrings.Instance().SweptPathPropertyProfileDimTxtSize;
	}

	public void IsPropertyEnabled(Object pUnk, out int bEnabled)
	{
		// Starts disabled so that a null id or a missing profile keeps the entry hidden.
		bEnabled = 0;

		var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		var id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
		if (id.IsNull)
		{
			return;
		}

		// @note: According to below checks the property shows up
		// when
		// - ExtensionDictionary exists
		// - MiteroVehicleProfileKey exists
		using (var trans = doc.Database.TransactionManager.StartTransaction())
		{
			try
			{
				var profileBlockRef = trans.GetObject(id, OpenMode.ForRead) as Entity;

				if (MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(trans, profileBlockRef, out _) == null)
				{
					return;
				}

				bEnabled = 1;
			}
			finally
			{
				// The commit in finally closes the transaction on every path; only read access was
				// used.
				trans.Commit();
			}
		}
	}

	public void IsPropertyReadOnly(out int bReadonly)
	{
		bReadonly = 0;
	}

	public void GetDescription(out string szName)
	{
		szName = MiteroUiStrings.Instance().SweptPathPropertyProfileDimTxtSize;
	}

	public void GetCurrentValueType(out UInt16 varType)
	{
		varType = 5; // VT_R8
	}

	public void GetCurrentValueData(Object pUnk, ref Object pVarData)
	{
		// Unlike the colour entries, no default is preset, so pVarData keeps whatever the caller
		// passed when the object or profile is missing.
		var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		var id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
		if (id.IsNull)
		{
			return;
		}

		using (var trans = doc.Database.TransactionManager.StartTransaction())
		{
			try
			{
				var profileBlockRef = trans.GetObject(id, OpenMode.ForRead) as Entity;
				if (profileBlockRef is null)
				{
					return;
				}

				var profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(trans, profileBlockRef, out _);
				if (profile == null)
				{
					return;
				}

				// The size is boxed as a double, which matches the type code 5 reported by
				// GetCurrentValueType.
				pVarData = profile.DimTextSize;
			}
			finally
			{
				trans.Commit();
			}
		}
	}

	public void SetCurrentValueData(Object pUnk, Object varData)
	{
		// Unboxing needs a boxed double or it throws InvalidCastException. Math.Abs turns an entry
		// of -2.5 into 2.5; zero is stored as 0.
		var dim_txt_size = Math.Abs((double)varData);

		var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		var id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
		if (id.IsNull)
		{
			return;
		}

		// The lock is required because this write comes from the palette, not from a running
		// command.
		using (var docLock = doc.LockDocument())
		{
			using (var trans = doc.Database.TransactionManager.StartTransaction())
			{
				try
				{
					// @note: Use read mode here as we may add any needed dictionary later on.
					var profileBlockRef = trans.GetObject(id, OpenMode.ForRead) as BlockReference;
					if (profileBlockRef is null)
					{
						return;
					}

					var profile = MiteroProfileUtils.MiteroVehicleProfileFromExtensionDictionary(
						trans,
						profileBlockRef,
						out var profileSweptPathDictIdResult);

					if (profile is null)
					{
						return;
					}

					profile.DimTextSize = dim_txt_size;
					// Persists the new size under the dictionary id found by the read, before the
					// block record is rebuilt.
					MiteroProfileUtils.CreateProfileExtensionDictionary(
						trans,
						profileSweptPathDictIdResult,
						profileBlockRef,
						profile);

					// @note: DIM must rebuild if this changes
					// which is guaranteed to be true here
					if (MiteroProfileUtils.UpdateProfileBlockTableRecord(
						trans,
						profileSweptPathDictIdResult,
						profileBlockRef,
						profile,
						true))
					{
						// The reference was opened for read, so it is upgraded before
						// RecordGraphicsModified flags it for redraw.
						profileBlockRef.UpgradeOpen();
						profileBlockRef.RecordGraphicsModified(true);
					}
				}
				finally
				{
					trans.Commit();
				}
			}
		}
	}

	public void Connect(Object pSink)
	{
		m_pSink = (IDynamicPropertyNotify2)pSink;
	}

	public void Disconnect()
	{
		m_pSink = null;
	}

	/// <summary>
	/// These forwarders make interface calls and direct calls run the same public methods.
	/// </summary>
	void IDynamicProperty2.GetDisplayName(out string name)
	{
		GetDisplayName(out name);
	}

	void IDynamicProperty2.GetDescription(out string description)
	{
		GetDescription(out description);
	}

	void IDynamicProperty2.GetCurrentValueName(out string name)
	{
		GetCurrentValueName(out name);
	}

	void IDynamicProperty2.GetCurrentValueData(Object pUnk, ref Object varData)
	{
		GetCurrentValueData(pUnk, ref varData);
	}
}
