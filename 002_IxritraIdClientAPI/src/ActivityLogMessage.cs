using System;
using System.Collections.Generic;

namespace Ixritra.Id.Client.API
{
    /// <summary>
    /// One activity log entry. Count is settable so that equal entries can be added up into one
    /// before sending; Date is UTC.
    /// </summary>
    public class ActivityLogMessage
    {
        public string Class { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
        public string Location { get; set; }
        public int Count { get; set; }
        public DateTime Date { get; set; }
        public Dictionary<string, string> Parameters { get; set; }

        public ActivityLogMessage(string @class, string type, string name, string location, int count, DateTime date, Dictionary<string, string> parameters)
        {
            Class = @class;
            Type = type;
            Name = name;
            Location = location;
            Count = count;
            Date = date;
            Parameters = parameters;
        }
    }
}
