/*
 * A tree header for one ISweptPathGroup. HideAllCommand flips the group's visibility, then drives
 * each child row through its own Hide so the rows follow the group.
 */
using Mitero.Shared;
using Mitero.UIContext.IModels;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers.Commons;
using System;

namespace Mitero.SweptPathUI.Dialogs.SimulationNavigatorControl.ViewModels
{
    internal class SweptPathGroupModel:ModelViewBase<ISweptPathGroup,SweptPathModel>
    {
        public override void Save() { }

        public SweptPathGroupModel()
        {
            HideAllCommand = new MiteroCommand(HideAll, Statics.HIDEALL, Glyphs.Eye);
        }
        public MiteroCommand HideAllCommand { get; set; }
        public void HideAll( object x)
        {
            try
            {
                IsVisible = !IsVisible;
                foreach (var child in Children)
                {
                    // Setting the child to the opposite first makes Hide land on the group's
                    // value. Hiding gives !true && false = false, and showing gives !false && true
                    // = true.
                    child.IsVisible = !IsVisible;
                    child.Hide();
                }
            }
            catch (Exception ex)
            {
            }

        }
    }
}
