/*
 * Models one page of a listing response. Result holds the page's items, a more-pages flag, a total
 * count parsed from text, and a URL. Each ResponseData item copies its string fields and takes its
 * URL from one key of the signed_url object, which it reads by serializing that object to JSON.
 * PageConverter itself only keeps one string, exposed as ResultID.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace merged
{
    internal sealed class PageConverter
    {
        public sealed class Result
        {
            public Result(List<global::merged.PageConverter.ResponseData> data, bool has_more, string total_count, string url)
            {
                Data = data;
                Has_More = has_more;
                // int.Parse needs plain integer text: "42" becomes 42, while null throws
                // ArgumentNullException and "4.2" or "" throws FormatException, so no Result is
                // built.
                Total_Count = int.Parse(total_count);
                URL = url;
            }

            public List<global::merged.PageConverter.ResponseData> Data { get; set; }

            public bool Has_More { get; set; }

            public int Total_Count { get; set; }

            public string URL { get; set; }
        }

        public sealed class ResponseData
        {
            /// <summary>
            /// Field initializers run before the constructor body, so every instance gets this
            /// value before its other fields are set.
            /// </summary>
            public string Resource = MemoryDesigner.PublishResource(199476);

            public ResponseData(string id, string organisation, string poll, string task, string identifier, string url, string checksum, string size, string state, string date_created, string date_consumed, string date_deleted, object signed_url = null, string fileType = null)
            {
                ID = id;
                Organisation = organisation;
                PollID = poll;
                TaskID = task;
                Identifier = identifier;
                // A null signed_url serializes to "null", and JObject.Parse then throws. A value
                // that is not a JSON object also throws. If the key is absent, the indexer yields
                // null and ToString throws.
                string text = JsonConvert.SerializeObject(signed_url);
                URL = JObject.Parse(text)[MemoryDesigner.PublishResource(7879)].ToString();
                FileType = fileType;
                Checksum = checksum;
                Size = size;
                State = state;
                Date_Created = date_created;
                Date_Consumed = date_consumed;
                Date_Deleted = date_deleted;
            }

            public string ID { get; set; }

            public string Organisation { get; set; }

            public string PollID { get; set; }

            public string TaskID { get; set; }

            public string Identifier { get; set; }

            public string URL { get; set; }

            public string FileType { get; set; }

            public string Checksum { get; set; }

            public string Size { get; set; }

            public string State { get; set; }

            public string Date_Created { get; set; }

            public string Date_Consumed { get; set; }

            public string Date_Deleted { get; set; }
        }

        /// <summary>
        /// This is the only storage behind ResultID, which the constructor sets from its argument.
        /// </summary>
        private string urlInitialized;

        public PageConverter(string a)
        {
            string resultID = a;
            ResultID = resultID;
        }

        public string ResultID
        {
            get
            {
                return urlInitialized;
            }

            set
            {
                urlInitialized = value;
            }
        }
    }
}
