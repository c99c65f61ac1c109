/*
 * Tests ServiceReport's chained calls. Failed stores the trimmed message and marks the report
 * failed. Later AddWarning and AddSuccess calls record their messages without clearing that state,
 * and only Reset clears it. Merge brings over another report's failure and its messages.
 */
using System;
using Mitero.Shared;
using Xunit;

namespace Mitero.Shared.Tests
{
    public class ServiceReportTests
    {
        [Fact]
        public void FailedChainsAndStaysFailedUntilReset()
        {
            // AddSuccess with an empty string leaves InfoMessage empty.
            IServiceReport report = new ServiceReport().Failed(" Delete not approved ").AddWarning("w").AddSuccess("");

            Assert.True(report.IsFailed);
            Assert.Equal("Delete not approved", report.ErrorMessage);
            Assert.Equal("w", report.WarningMessage);
            Assert.Equal(string.Empty, report.InfoMessage);

            // A success after a failure leaves the report failed.
            report.AddSuccess("done");
            Assert.True(report.IsFailed);

            report.Reset();
            Assert.False(report.IsFailed);
            Assert.Equal(string.Empty, report.ErrorMessage);
        }

        [Fact]
        public void MergeCarriesMessagesAndFailureOfTheOtherReport()
        {
            var other = new ServiceReport<string>();
            other.Failed(new InvalidOperationException("boom"));
            other.AddSuccess("a");

            var report = new ServiceReport<string>();
            report.Merge(other);

            Assert.True(report.IsFailed);
            Assert.Equal("boom", report.ErrorMessage);
            Assert.Equal("a", report.InfoMessage);
        }
    }
}
