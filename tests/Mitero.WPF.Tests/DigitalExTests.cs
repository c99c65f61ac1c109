using System.Globalization;
using System.Threading;
using Mitero.WPF.Utilities;
using Xunit;

namespace Mitero.WPF.Tests
{
    public class DigitalExTests
    {
        [Fact]
        public void NumbersUseADotWhateverTheCulture()
        {
            var saved = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(12.5, "12.5".ConvertDouble());
                Assert.Equal(0, "zwölf".ConvertDouble());
                Assert.Equal(0, ((string)null).ConvertDouble());
                Assert.Equal("1234.57", 1234.5678.ConvertString());
                Assert.Equal("1234.568", DigitalEx.ConvertString(1234.5678, null, 3));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
            }
        }

        [Fact]
        public void UsNumericCultureKeepsTheLanguage()
        {
            var saved = Thread.CurrentThread.CurrentCulture;
            var savedDefault = CultureInfo.DefaultThreadCurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                DigitalEx.LoadUSNumericCulture();

                Assert.Equal("de-DE", CultureInfo.CurrentCulture.Name);
                Assert.Equal("2.5", 2.5.ToString(CultureInfo.CurrentCulture));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = saved;
                CultureInfo.DefaultThreadCurrentCulture = savedDefault;
            }
        }
    }
}
