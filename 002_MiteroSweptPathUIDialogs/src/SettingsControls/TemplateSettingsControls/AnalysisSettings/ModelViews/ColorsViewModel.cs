/*
 * One color picker's list of choices: the first seven predefined color indexes, an optional custom
 * color, and a final "select color" entry. Choosing that entry opens the service's color dialog,
 * and the chosen color is then selected, or the last real choice is restored. SetSelectedColor
 * maps a stored color to an entry by ColorId, adding a custom entry when none matches.
 */
using Mitero.Shared;
using Mitero.SweptPathUI.Abstracts;
using Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.ModelViews;
using Mitero.UIContext.IServices;
using Mitero.WPF.Helpers.Commons;
using System.Windows.Controls;
using System.Windows;

namespace Mitero.SweptPathUI.Dialogs.SettingsControls.TemplateSettingsControls.AnalysisSettings.ModelViews
{
	internal class ColorsViewModel:ModelViewBase<IModel, ColorModelView>
	{
		public ColorsViewModel()
		{
			var colors = TemplateSettingsHelpers.ColorIndexes
								.Take(7)
								.ToList();
			colors.ForEach(o => o.SetParentViewModel(this));

			AddItems(colors, Token);

			ColorModelView customcolor = new ColorModelView()
			{
				Title = Statics.SELECTCOLOR,
				ParentModelView = this
			};
			Children.Add(customcolor);
		}

		public MiteroCommand SelectColorCommand { get; set; }



		public ColorModelView SelectedColor
		{
			get
			{ return GetValue<ColorModelView>(); }
			set
			{
				// Null is ignored, so a list that briefly clears its selection does not wipe the
				// chosen color.
				if (value == null)
					return;
				SetValue(value);
				Notify(nameof(SelectedColor));
				// Only the "select color" entry is expected to have no ContextData, so choosing it
				// opens the color dialog.
				if (value.ContextData == null)
				{
					SelectColor(null);
				}
				if (value!=null)
				{
					SelectedIndex = Children.IndexOf(value);
				}
			}
		}





		public int SelectedIndex
		{
			get
			{ return GetValue<int>(); }
			set
			{

				// The index is not updated while the "select color" entry is chosen, so it keeps
				// pointing at the last real color that SelectColor falls back to.
				if (SelectedColor != null && SelectedColor.Title != Statics.SELECTCOLOR)
					SetValue(value);
				
			}
		}
		public override void Save()
		{
		}

		public void SelectColor(object x)
		{
			try
			{
				var sindex = Children.IndexOf(SelectedColor);
				var newcolor = SweptPathUIGlobals.SweptSettingsService.SelectColor();
				
					// Deferred at SystemIdle so the reselection runs after the current selection
					// change has finished.
					Dispatcher.BeginInvoke(new Action(() =>
				{
					// If the dialog returns null, the entry at the saved SelectedIndex is selected
					// again.
					SetSelectedColor(newcolor ?? Children[SelectedIndex].ContextData);

				}), System.Windows.Threading.DispatcherPriority.SystemIdle);
			}
			catch (Exception)
			{
			}
		}

		public void SetSelectedColor(IColorIndex context)
		{
			var current = Children.FirstOrDefault(o => o.ContextData?.ColorId == context?.ColorId);

			if (current == null)
			{
				// This is the slot just before the "select color" entry; with nothing added yet it
				// is the seventh predefined color.
				current = Children[Children.Count - 2];
				if (current.IsDefault)
				{
					// A new custom entry goes in before the "select color" entry, which stays
					// last.
					current = context.ToModelView<ColorModelView>(this);
					Children.Insert(Children.Count - 1, current);
				}
				else
					current.Init(context);
			}
			// A null input color or an entry without data falls back to the first predefined
			// color.
			if (current.ContextData == null)
				current = Children.First();

			SelectedColor = current;

		}
	}
}
