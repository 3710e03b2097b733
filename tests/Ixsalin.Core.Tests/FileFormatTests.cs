using System;
using System.IO;
using Ixsalin.Core;
using Xunit;

namespace Ixsalin.Core.Tests
{
    public class FileFormatTests
    {
        public class Row
        {
            public string Name { get; set; }
            public int Count { get; set; }
            public double Value { get; set; }
        }

        [Fact]
        public void CsvRowsReadIntoObjectsByColumn()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".csv");
            File.WriteAllLines(file, new[] { "Name,Count,Value", "Red,3,1.5", "Blue,4,2.25" });

            var rows = CSVFile.ReadFromFile<Row>(file, false);

            Assert.Equal(2, rows.Count);
            Assert.Equal("Blue", rows[1].Name);
            Assert.Equal(4, rows[1].Count);
            Assert.Equal(2.25, rows[1].Value);
        }

        [Fact]
        public void JsonLinesParseIntoItems()
        {
            var json = new JSONFile();
            json.AddLine("{");
            json.AddLine("\"name\": \"Dusk\",");
            json.AddLine("\"width\": 1392,");
            json.AddLine("\"cooled\": true,");
            json.AddLine("}");

            string name;
            int width;
            bool cooled;
            Assert.True(json.TopItem.TryGetString("name", out name));
            Assert.True(json.TopItem.TryGetInt("width", out width));
            Assert.True(json.TopItem.TryGetBool("cooled", out cooled));
            Assert.Equal("Dusk", name);
            Assert.Equal(1392, width);
            Assert.True(cooled);
        }
    }
}
