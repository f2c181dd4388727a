/*
 * Stores job contexts as a JSON array in the file at ConfigPath. Each change reads the whole list,
 * edits it in memory and rewrites the whole file. Reading and writing both use
 * DataContractJsonSerializer with type information turned off, so the file holds plain objects.
 * Jobs are matched by JobId: when ids repeat, lookup and update act on the first match, and
 * clearing removes every match.
 */
#region
using Torritix.Client.Framework.Downloader.Interfaces;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Json;
using System.Text;

#endregion

namespace Torritix.Client.Framework.Downloader.Helpers
{
    public class JsonFileReadWriteHelper : IFileReadWriteHelper
    {
        public List<JobContext> GetJobList()
        {
            // A missing or empty file is read as no jobs; the first UpdateConfig writes the file.
            var jsonData = File.Exists(ConfigPath) ? File.ReadAllText(ConfigPath) : string.Empty;
            if (string.IsNullOrEmpty(jsonData))
            {
                return new List<JobContext>();
            }
            using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(jsonData)))
            {
                // Uses the same serializer settings as SaveToConfigJson, so a file written there
                // reads back as the same list.
                var ser = new DataContractJsonSerializer(typeof(List<JobContext>), new DataContractJsonSerializerSettings {EmitTypeInformation = System.Runtime.Serialization.EmitTypeInformation.Never });
                return (List<JobContext>)ser.ReadObject(ms);
            }
        }

        public JobContext GetJobContextFromJobId(string jobId)
        {
            // Reads the file again on every call. Returns null when no entry has the id, and the
            // first entry when several do.
            return GetJobList().FirstOrDefault(jc => jc.JobId == jobId);
        }

        public void UpdateConfig(JobContext jc)
        {
            var existingJobList = GetJobList();
            // Replaces the entry with the same id in place, or appends the job when none has it.
            var index = existingJobList.FindIndex(x => x.JobId == jc.JobId);
            if (index >= 0)
            {
                existingJobList[index] = jc;
            }
            else
            {
                existingJobList.Add(jc);
            }
            SaveToConfigJson(existingJobList);
        }

        public void ClearJobFromConfig(string jobId)
        {
            var existingJobList = GetJobList();
            // Keeps every entry whose id differs. An unknown id leaves the list as it was, but the
            // file is still rewritten.
            existingJobList = existingJobList.Where(x => x.JobId != jobId).ToList();
            SaveToConfigJson(existingJobList);
        }

        private void SaveToConfigJson(List<JobContext> jobList)
        {
            var ser = new DataContractJsonSerializer(typeof(List<JobContext>), new DataContractJsonSerializerSettings { EmitTypeInformation = System.Runtime.Serialization.EmitTypeInformation.Never });
            using (var ms = new MemoryStream())
            {
                ser.WriteObject(ms, jobList);
                // The serializer writes UTF-8 bytes. Rewinding to the start lets the StreamReader
                // read them back as text, which then replaces the whole file.
                ms.Position = 0;
                using (var sr = new StreamReader(ms))
                {
                    File.WriteAllText(ConfigPath, sr.ReadToEnd());
                }
            }
        }

        /// <summary>
        /// Must be set before any read or write, since every method uses it as the file path.
        /// </summary>
        public string ConfigPath { get; set; }
    }
}
