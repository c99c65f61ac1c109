/*
 * Exposes the text size of a vehicle profile block as a numeric (double) entry in the property
 * palette. The palette first asks IsPropertyEnabled, which succeeds only when a profile can be
 * read from the object's extension dictionary. It then reads the size through GetCurrentValueData
 * and writes edits through SetCurrentValueData. A write stores the absolute value, saves the
 * profile, updates the block record without the dimension rebuild flag, and redraws the reference
 * when that update returns true.
 */
namespace UiConnector;

using System;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

using Brimerix.OPM;

[Guid("5451ee36-7c4d-4ac8-9fa5-ac8e5b63b973")]
[ClassInterface(ClassInterfaceType.None)]
[ProgId("OPMZenvaNex.CustomProperty.31")]
[ComDefaultInterface(typeof(IDynamicProperty2))]
[ComVisible(true)]
public partial class ProfileTxtSizeProperty : BasicProperty, IDynamicProperty2
{
	private IDynamicPropertyNotify2 m_pSink = null;

	public ProfileTxtSizeProperty()
	{
		// Groups the entry under the profile category in the palette.
		GroupProperty = EPropertyGroup.eOpmCategoryNameProfile;
	}

	public void GetGUID(out Guid propGUID)
	{
		propGUID = new("5451ee36-7c4d-4ac8-9fa5-ac8e5b63b973");
	}

	public void GetDisplayName(out string szName)
	{
		szName = MiteroUiStrings.Instance().SweptPathPropertyProfileTxtSize;
	}

	public void IsPropertyEnabled(Object pUnk, out int bEnabled)
	{
		// Every early return leaves this 0, so the entry is hidden unless a profile is found.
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
		szName = MiteroUiStrings.Instance().SweptPathPropertyProfileTxtSize;
	}

	public void GetCurrentValueType(out UInt16 varType)
	{
		varType = 5; // VT_R8
	}

	public void GetCurrentValueData(Object pUnk, ref Object pVarData)
	{
		var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		var id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
		// No default is written before this return, so an unresolved object leaves pVarData as the
		// caller passed it.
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

				// Boxed as a double, matching the type code 5 returned by GetCurrentValueType.
				pVarData = profile.TextSize;
			}
			finally
			{
				trans.Commit();
			}
		}
	}

	public void SetCurrentValueData(Object pUnk, Object varData)
	{
		// The cast throws InvalidCastException unless a boxed double arrives. A negative entry
		// such as -1.8 is stored as 1.8.
		var txt_size = Math.Abs((double)varData);

		var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
		var id = MiteroUtils.ComObjectToNetObjectId(pUnk, doc.Database);
		if (id.IsNull)
		{
			return;
		}

		// Database writes from the palette need the document lock.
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

					profile.TextSize = txt_size;
					MiteroProfileUtils.CreateProfileExtensionDictionary(
						trans,
						profileSweptPathDictIdResult,
						profileBlockRef,
						profile);

					// Passes false for the last argument, unlike the dimension text size entry,
					// which passes true.
					if (MiteroProfileUtils.UpdateProfileBlockTableRecord(
						trans,
						profileSweptPathDictIdResult,
						profileBlockRef,
						profile,
						false))
					{
						// The upgrade to write mode is required for RecordGraphicsModified, which
						// triggers the redraw.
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

	/// <summary>
	/// Forwards so that palette calls through IDynamicProperty2 reach the same implementation as
	/// direct calls.
	/// </summary>
	void IDynamicProperty2.GetCurrentValueData(Object pUnk, ref Object varData)
	{
		GetCurrentValueData(pUnk, ref varData);
	}
}
