/*
 * Reads a sample learner message with XmlSerializer, links each record to its parent, and checks
 * the flattened values, a serialize-and-read round trip, and mapping to the strict record type.
 * Read is the single entry point: after deserializing, it passes the message and a file name to
 * ParentRelationshipSetter, which fills the Parent links and the SourceFileName values that Values
 * prints. Values turns the records into strings, so a whole message can be compared in one
 * assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite;
using BELBEFEN.DC.ILR.Model.Mapper;
using Xunit;

namespace Tests
{
    public class LooseModelTests
    {
        private static readonly string Path = System.IO.Path.Combine(AppContext.BaseDirectory, "data", "loose", "message.xml");

        private static Message Read(Stream stream, string filename)
        {
            var message = (Message)new XmlSerializer(typeof(Message)).Deserialize(stream);
            // Must follow deserialization; the SourceFileName shown in every printed record comes
            // from this file name, so the round trip passes the same name.
            ParentRelationshipSetter.SetParents(new MessageFile { Filename = filename, Message = message });
            return message;
        }

        private static List<string> Values(Message message)
        {
            var values = new List<string>();
            foreach (var learner in message.Learner)
            {
                values.AddRange(learner.PriorAttain.Select(p => $"{p.LearnRefNumber} {p.SourceFileName} prior {p.PriorLevel} {p.DateLevelApp:yyyy-MM-dd}"));
                // LearnerHE may be absent, and a missing one gives no financial support lines
                // instead of failing.
                values.AddRange((learner.LearnerHE?.LearnerHEFinancialSupport ?? new List<MessageLearnerLearnerHELearnerHEFinancialSupport>()).Select(f => $"{f.LearnRefNumber} {f.SourceFileName} fin {f.FINTYPE} {f.FINAMOUNT}"));
                // Each delivery's HE record prints its fields in a fixed order, with blanks where
                // a value is empty.
                values.AddRange(learner.LearningDelivery.Select(d => d.LearningDeliveryHE).Select(h => $"{h.LearnRefNumber} {h.SourceFileName} he {h.NUMHUS} {h.QUALENT3} {h.TYPEYR} {h.STULOAD} {h.PCOLAB} {h.NETFEE} {h.SOC2000} {h.DOMICILE} {h.ELQ} {h.HEPostCode}"));
            }
            // Destination records hang off the message, not off a learner, so they come after all
            // learners' lines.
            values.AddRange(message.LearnerDestinationandProgression.Select(d => $"{d.LearnRefNumber} {d.SourceFileName} dp {d.ULN} {d.DPOutcome.Count}"));
            return values;
        }

        [Fact]
        public void ReadsTheFourRecordsWithParents()
        {
            using var stream = File.OpenRead(Path);
            var message = Read(stream, "message.xml");

            var learner = message.Learner[0];
            Assert.Same(message, learner.Parent);
            Assert.Same(learner, learner.PriorAttain[0].Parent);
            // Financial support records point to the LearnerHE object, not to the learner.
            Assert.Same(learner.LearnerHE, learner.LearnerHE.LearnerHEFinancialSupport[1].Parent);
            Assert.Same(learner.LearningDelivery[0], learner.LearningDelivery[0].LearningDeliveryHE.Parent);
            Assert.Same(message, message.LearnerDestinationandProgression[0].Parent);
            // Missing values print as empty: the second prior record of LRN0001 has no level, and
            // the LRN0002 record has no date.
            Assert.Equal(new[]
            {
                "LRN0001 message.xml prior 3 2019-08-01",
                "LRN0001 message.xml prior  2020-09-14",
                "LRN0001 message.xml fin 1 500",
                "LRN0001 message.xml fin 4 1250",
                "LRN0001 message.xml he 2000812012XTT60021 P50 1 100.0 87.5 9250  XF 3 B1 1AA",
                "LRN0002 message.xml prior 9 ",
                "LRN0001 message.xml dp 1000000043 2",
            }, Values(message));
        }

        [Fact]
        public void WritesBackAndReadsTheSameValues()
        {
            using var stream = File.OpenRead(Path);
            var message = Read(stream, "message.xml");
            using var written = new MemoryStream();
            // Serialized into memory and rewound so Read parses from the start.
            new XmlSerializer(typeof(Message)).Serialize(written, message);
            written.Position = 0;

            Assert.Equal(Values(message), Values(Read(written, "message.xml")));
        }

        [Fact]
        public void MapsPriorAttainToTheStrictRecord()
        {
            using var stream = File.OpenRead(Path);
            // Mapping turns the loose record's level and date into an int and a DateTime on the
            // strict record.
            var strict = new LearnerPriorAttainMapper().Map(Read(stream, "message.xml").Learner[0].PriorAttain[0]);

            Assert.Equal(3, strict.PriorLevel);
            Assert.Equal(new DateTime(2019, 8, 1), strict.DateLevelApp);
        }

        [Fact]
        public void RefusesToMapPriorAttainWithoutLevel()
        {
            var mapper = new LearnerPriorAttainMapper();

            // A record with a date but no level must be refused with InvalidOperationException
            // instead of being mapped with a default level.
            Assert.Throws<InvalidOperationException>(() => mapper.Map(new MessageLearnerPriorAttain { DateLevelApp = new DateTime(2020, 9, 14) }));
        }
    }
}
