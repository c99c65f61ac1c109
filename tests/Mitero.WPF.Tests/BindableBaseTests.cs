using System.Collections.Generic;
using Mitero.WPF.Helpers.Abstracts;
using Xunit;

namespace Mitero.WPF.Tests
{
    public class BindableBaseTests
    {
        private class Model : BindableBase
        {
            public List<string> Log { get; } = new List<string>();

            public string Title
            {
                get => GetValue<string>();
                set => SetValue(value, onChanged: () => Log.Add("changed " + value));
            }

            public int Count
            {
                get => GetValue<int>(nameof(Count));
                set => SetValue(value, nameof(Count));
            }
        }

        [Fact]
        public void NotifiesOnlyWhenTheValueChanges()
        {
            var model = new Model();
            model.PropertyChanged += (s, e) => model.Log.Add(e.PropertyName);

            Assert.Equal(0, model.Count);
            Assert.Null(model.Title);

            model.Title = "Bus";
            model.Title = "Bus";
            model.Count = 3;

            Assert.Equal("Bus", model.Title);
            Assert.Equal(3, model.Count);
            Assert.Equal(new[] { "changed Bus", "Title", "Count" }, model.Log);
        }
    }
}
