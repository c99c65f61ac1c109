/*
 * Checks that GetPropertyAttributesFromType returns the property's own attributes first, then
 * those declared on the same property of its interfaces, and an empty result for a property the
 * type lacks.
 */
using System.Linq;
using Mitero.WPF.Helpers.Attributes;
using Xunit;

namespace Mitero.WPF.Tests
{
    public class AttributeHelperTests
    {
        /// <summary>
        /// This CellStyle can only be reached through the interface, and the test expects it last.
        /// </summary>
        private interface IRow
        {
            [CellStyle("CommandsVisibleCellStyle")]
            string Name { get; }
        }

        private class Row : IRow
        {
            [Order(2)]
            [StringFormat("N3")]
            public string Name { get; set; }
        }

        [Fact]
        public void OwnAttributesComeFirstThenThoseOfTheInterfaces()
        {
            var attributes = typeof(Row).GetPropertyAttributesFromType(nameof(Row.Name));

            Assert.Equal(3, attributes.Count);
            Assert.Equal(2, attributes.OfType<Order>().Single().Index);
            Assert.Equal("N3", attributes.OfType<StringFormat>().Single().Format);
            Assert.Equal("CommandsVisibleCellStyle", Assert.IsType<CellStyle>(attributes.Last()).StyleName);
            Assert.Empty(typeof(Row).GetPropertyAttributesFromType("Missing"));
        }
    }
}
