/*
 * Builds the skills-bootcamp funding summary model without its host. Reference data and the
 * message are read from JSON files in the container folder. FM37 output comes through Fm37Provider
 * and the funding rows come from a read-only SQLite database through
 * SkillsBootcampFundingProvider. Each result is stored in a dictionary keyed by type; the model
 * builder fetches entries by type through ReportDependentData. The model is printed as indented
 * JSON, and the nested classes are minimal forms of the context and message interfaces.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using BELBEFEN.DC.DateTimeProvider;
using BELBEFEN.DC.FileService;
using BELBEFEN.DC.ILR.Model.Interface;
using BELBEFEN.DC.ILR.ReportService.Data.Providers;
using BELBEFEN.DC.ILR.ReportService.Models.Fm37;
using BELBEFEN.DC.ILR.ReportService.Models.ReferenceData;
using BELBEFEN.DC.ILR.ReportService.Models.SkillsBootcamp;
using BELBEFEN.DC.ILR.ReportService.Reports.Funding.FundingSummary.SkillsBootcamp;
using BELBEFEN.DC.ILR.ReportService.Service.Interface;
using BELBEFEN.DC.Logging;
using BELBEFEN.DC.Serialization.Json;
using SkillsBootcampsDataContext = BELBEFEN.DC.SkillsBootcamps.FundingData.Model.EF.SkillsBootcampsDataContext;
using Microsoft.EntityFrameworkCore;

namespace Example
{
    public static partial class Program
    {
        /// <summary>
        /// The report host's part for the 2022/23 skills-bootcamp funding summary: ReferenceData.json, Message.json and
        /// Fm37Output.json are read from the container folder, the funding rows from the SQLite funding database.
        /// </summary>
        private static async Task Report(string container, string fundingDb, string ukprn, string returnPeriod)
        {
            var fileService = new FileSystemFileService();
            var json = new JsonSerializationService();
            // Ukprn and ReturnPeriod use int.Parse, so text that is not a number throws
            // FormatException before any file is opened. LastIlrFileUpdate is the UTC write time
            // of Message.json on disk.
            var context = new ReportContext
            {
                Ukprn = int.Parse(ukprn), ReturnPeriod = int.Parse(returnPeriod), CollectionYear = 2223, CollectionName = "ILR2223",
                Container = container, Filename = "Message.json", FundingFM37OutputKey = "Fm37Output.json",
                LastIlrFileUpdate = File.GetLastWriteTimeUtc(Path.Combine(container, "Message.json"))
            };
            // Keys must be the exact types the builder asks for, because Get<T> looks up typeof(T)
            // with no base-type match. For that reason the message is stored under IMessage, not
            // ReportMessage.
            var data = new Dictionary<Type, object>();
            using (var stream = await fileService.OpenReadStreamAsync("ReferenceData.json", container, CancellationToken.None))
                data[typeof(ReferenceDataRoot)] = json.Deserialize<ReferenceDataRoot>(stream);
            using (var stream = await fileService.OpenReadStreamAsync("Message.json", container, CancellationToken.None))
                data[typeof(IMessage)] = json.Deserialize<ReportMessage>(stream);
            // The provider receives the context, which holds the container folder and
            // Fm37Output.json as FundingFM37OutputKey.
            data[typeof(FM37Global)] = await new Fm37Provider(fileService, json, new ConsoleLogger()).ProvideAsync(context, CancellationToken.None);
            // With Mode=ReadOnly, SQLite opens the file without writing to it, and a missing file
            // gives an error instead of creating a new empty database.
            var options = new DbContextOptionsBuilder<SkillsBootcampsDataContext>().UseSqlite($"Data Source={fundingDb};Mode=ReadOnly").Options;
            // The provider gets a factory; each call of the factory builds a new context over the
            // same read-only options.
            data[typeof(List<SkillsBootcampFundingData>)] = await new SkillsBootcampFundingProvider(() => new SkillsBootcampsDataContext(options)).ProvideAsync(context, CancellationToken.None);
            var model = new SkillsBootcampFundingSummaryReportModelBuilder(new DateTimeProvider()).Build(context, new ReportDependentData(data));
            Console.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(model, Newtonsoft.Json.Formatting.Indented));
        }

        /// <summary>
        /// Only the properties set in Report carry values; OriginalFilename stays null.
        /// </summary>
        private sealed class ReportContext : IReportServiceContext
        {
            public int Ukprn { get; set; }
            public int CollectionYear { get; set; }
            public string CollectionName { get; set; }
            public int ReturnPeriod { get; set; }
            public string Container { get; set; }
            public string Filename { get; set; }
            public string OriginalFilename { get; set; }
            public DateTime LastIlrFileUpdate { get; set; }
            public string FundingFM37OutputKey { get; set; }
        }

        /// <summary>
        /// Get&lt;T&gt; throws KeyNotFoundException for a type that was never stored, and
        /// InvalidCastException if the stored object is not a T. For example, Get&lt;IMessage&gt;()
        /// returns the ReportMessage stored under typeof(IMessage).
        /// </summary>
        private sealed class ReportDependentData(Dictionary<Type, object> data) : IReportServiceDependentData
        {
            public T Get<T>() => (T)data[typeof(T)];
        }

        /// <summary>
        /// The public property has a concrete type so JSON can fill it, while the explicit
        /// interface member exposes the same object as IHeader.
        /// </summary>
        private sealed class ReportMessage : IMessage
        {
            public ReportHeader HeaderEntity { get; set; }
            IHeader IMessage.HeaderEntity => HeaderEntity;
        }

        private sealed class ReportHeader : IHeader
        {
            public ReportCollectionDetails CollectionDetailsEntity { get; set; }
            ICollectionDetails IHeader.CollectionDetailsEntity => CollectionDetailsEntity;
        }

        private sealed class ReportCollectionDetails : ICollectionDetails
        {
            public DateTime FilePreparationDate { get; set; }
        }
    }
}
