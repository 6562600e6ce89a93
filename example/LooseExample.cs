/*
 * Deserializes a loose ILR message from an XML file and links its records to their parents through
 * ParentRelationshipSetter. It then prints each learner's reference. Each prior-attainment record
 * that has a PriorLevel is mapped to the strict model, and its level and date are printed; records
 * without a level are reported and skipped.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using BELBEFEN.DC.ILR.Model.Loose.ReadWrite;
using BELBEFEN.DC.ILR.Model.Mapper;

namespace Example
{
    public static partial class Program
    {
        /// <summary>
        /// Reads a loose ILR message and prints each learner's reference with its prior attainment mapped to the strict record.
        /// </summary>
        private static void Loose(string input)
        {
            Message message;
            using (var stream = File.OpenRead(input))
            {
                message = (Message)new XmlSerializer(typeof(Message)).Deserialize(stream);
            }
            // The wrapper gives SetParents the bare file name of the input as well as the message.
            ParentRelationshipSetter.SetParents(new MessageFile { Filename = Path.GetFileName(input), Message = message });
            var mapper = new LearnerPriorAttainMapper();
            foreach (var learner in message.Learner)
            {
                Console.WriteLine(learner.LearnRefNumber);
                foreach (var priorAttain in learner.PriorAttain)
                {
                    // The null check comes before mapper.Map, so Map is only ever called with a
                    // level present.
                    if (priorAttain.PriorLevel == null)
                    {
                        // The strict record needs a level.
                        Console.WriteLine($"  {priorAttain.SourceFileName}: no PriorLevel, not mapped");
                        continue;
                    }

                    var strict = mapper.Map(priorAttain);
                    // The date prints as year-month-day, for example 2019-08-01.
                    Console.WriteLine($"  {priorAttain.SourceFileName}: PriorLevel {strict.PriorLevel}, DateLevelApp {strict.DateLevelApp:yyyy-MM-dd}");
                }
            }
        }
    }
}
