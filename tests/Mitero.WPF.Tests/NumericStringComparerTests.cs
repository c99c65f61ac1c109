/*
 * Tests NumericStringComparer on rows with one string column. Values are compared as numbers, and
 * the column can be named by its property name or by its translated display header.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using Mitero.Shared.Langs;
using Mitero.WPF.Helpers.Attributes;
using Xunit;

namespace Mitero.WPF.Tests
{
    public class NumericStringComparerTests
    {
        private class Row
        {
            [DisplayNameEx("LENGTH")]
            public string Len { get; set; }
        }

        private static string[] Sort(ListSortDirection direction, string property, params string[] values)
        {
            var rows = new ArrayList(values.Select(v => new Row { Len = v }).ToArray());
            rows.Sort(new NumericStringComparer(direction, property));
            return rows.Cast<Row>().Select(r => r.Len).ToArray();
        }

        [Fact]
        public void SortsByNumberNotByText()
        {
            // Ascending order puts text that is not a number first, then 2.5 < 9 < 10, where plain
            // text order would put 10 before 2.5.
            Assert.Equal(new[] { "abc", "2.5", "9", "10" }, Sort(ListSortDirection.Ascending, nameof(Row.Len), "10", "9", "abc", "2.5"));
        }

        [Fact]
        public void FindsTheColumnByItsDisplayName()
        {
            // The header is the translation of the DisplayNameEx key on the Len property.
            var header = LanguageService.GetString("LENGTH");

            Assert.Equal(new[] { "10", "9", "2.5" }, Sort(ListSortDirection.Descending, header, "9", "10", "2.5"));
        }
    }
}
