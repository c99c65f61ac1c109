using Bricscad.ApplicationServices;
using Teigha.DatabaseServices;
using Mitero.SweptPathUI.AnimationControl;
using Mitero.WPF;
using Mitero.WPF.Controls.Dialogs;

namespace UiConnector;

/// <summary>
/// Opens at most one modeless animation window per swept path entity.
/// </summary>
public class AnimationWpfDialogController
{
	public AnimationWpfDialogController()
	{
		MiteroInitialize.Initialize();
	}

	/// <summary>
	///     Opens the animation dialog of one swept path entity.
	/// </summary>
	/// <returns>true if the swept path animation dialog was opened.</returns>
	public bool doit(ObjectId sweptPathId)
	{
		// Returns false for an invalid id or when that path already has a window registered, so a
		// second call never opens a duplicate.
		if (!sweptPathId.IsValid || MiteroStaticWindowsAndVaribles.AnimationDialogs.ContainsKey(sweptPathId)) return false;

		RunDialog(new MiteroUiAnimationContext(sweptPathId));
		return true;
	}

	private void RunDialog(MiteroUiAnimationContext context)
	{
		var content = new AnimationDialog(context);

		WindowDialog window = null;
		MiteroStyleGlobals.Msgservice.ShowWindowModless(Application.MainWindow.Handle, content, ref window);
		// Registers the window under its path id; this entry is what the duplicate check in doit
		// looks up.
		MiteroStaticWindowsAndVaribles.AnimationDialogs.Add(context.SweptPathId, window);
	}
}
