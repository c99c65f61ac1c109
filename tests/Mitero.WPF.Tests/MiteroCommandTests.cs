/*
 * Checks that MiteroCommandAsync cannot execute again while the task from its delegate is still
 * running, and can once that task has completed.
 */
using System.Threading.Tasks;
using Mitero.WPF.Assets.Fonts;
using Mitero.WPF.Helpers;
using Mitero.WPF.Helpers.Commons;
using Xunit;

namespace Mitero.WPF.Tests
{
    public class MiteroCommandTests
    {
        [Fact]
        public void AsyncCommandStaysBusyUntilItsTaskEnds()
        {
            // The test completes this task itself, so it controls how long the command stays busy.
            var run = new TaskCompletionSource<bool>();
            var command = new MiteroCommandAsync(_ => run.Task, "Run", Glyphs.empty, null, ButtonType.DontChangeTheme);

            command.Execute(null);
            Assert.False(command.CanExecute(null));

            run.SetResult(true);
            Assert.True(command.CanExecute(null));
        }
    }
}
