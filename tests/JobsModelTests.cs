/*
 * Checks small job model types: how a job status reads a failure flag from its property
 * dictionary, that the status code groups are rebuilt on each read, and that the queued processing
 * model starts with an empty job map.
 */
using System.Collections.Generic;
using BELBEFEN.DC.Jobs.Model;
using BELBEFEN.DC.Jobs.Model.Processing.JobsQueued;
using Xunit;

namespace Tests
{
    public class JobsModelTests
    {
        /// <summary>
        /// The string "1" and the integer 1 both count as true; null and "0" do not.
        /// </summary>
        public static IEnumerable<object[]> FailureParameters => new[]
        {
            new object[] { null, false },
            new object[] { "1", true },
            new object[] { 1, true },
            new object[] { "0", false },
        };

        [Theory]
        [MemberData(nameof(FailureParameters))]
        public void SendFailureToDasIsTrueOnlyForOne(object value, bool expected)
        {
            var dto = new JobStatusDto(1, 5, new Dictionary<string, object> { ["ILR.JobStatusSendFailureToDas"] = value });

            Assert.Equal(expected, dto.SendFailureToDas);
            // A missing key and the parameterless constructor both give false.
            Assert.False(new JobStatusDto(1, 5, new Dictionary<string, object>()).SendFailureToDas);
            Assert.False(new JobStatusDto().SendFailureToDas);
        }

        [Fact]
        public void StatusGroupsAreFreshListsOfTheStatusCodes()
        {
            // Clearing the returned list must not change the next read, which shows that each
            // access builds a new list.
            JobTypeConstants.FailedStates.Clear();

            Assert.Equal(new[] { 6, 5 }, JobTypeConstants.FailedStates);
            Assert.Equal(new[] { 1, 2 }, JobTypeConstants.ReadyStates);
            Assert.Equal((int)BELBEFEN.DC.Jobs.Model.Enums.JobStatusType.Processing, JobTypeConstants.Processing);
            Assert.Equal(4, JobTypeConstants.Completed);
        }

        [Fact]
        public void ProcessingModelStartsWithEmptyGroups()
        {
            var model = new JobsQueuedModel();

            Assert.Empty(model.Jobs);
            // Jobs maps an integer key to a list of lookup models and accepts new entries.
            model.Jobs.Add(3, new List<JobQueuedLookupModel>());
            Assert.Single(model.Jobs);
        }
    }
}
