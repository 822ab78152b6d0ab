/*
 * Parses a line-based display schema and uses it to lay out a CardData set. Every schema line
 * carries a six-digit hex header holding column, row and group bytes, followed by tag text.
 * Assigning DataList stores the data and marks items whose tags map to repeating data. Rendering
 * gives output only after that assignment, because each line renders nothing while its data is
 * null. Each render call groups one group's items into SchemaRenderLine objects through
 * BuildRenderLines, then asks them for XML, plain lines or CSV fields.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace OBMETRO.BRARIVEL.API.Data
{
    class CardSchema
    {
        /// <summary>
        /// Card data being laid out. It stays null until DataList is set, and every render line
        /// built later shares this reference.
        /// </summary>
        private CardData dataList;

        /// <summary>
        /// Schema items in file order. The row breaks in BuildRenderLines depend on this order.
        /// </summary>
        public List<CardSchemaItem> schemaList = new List<CardSchemaItem>();
        /// <summary>
        /// Stays 0.0 unless a version header line is parsed. When there are several such lines, the
        /// last one wins.
        /// </summary>
        private Version version = new Version();

        /// <summary>
        /// Splitting on '\n' and '\r' separately turns each "\r\n" ending into an extra empty
        /// entry. The length check drops it, along with any line of six characters or fewer.
        /// Example: "010203Name:&lt;P:N&gt;" gives column 1, row 2, group 3 and tags
        /// "Name:&lt;P:N&gt;".
        /// </summary>
        public CardSchema(string inputData)
        {
            string[] lines = inputData.Split("\n\r".ToCharArray());
            byte[] hdr;
            string cardValue;
            foreach (string csl in lines)
            {
                if (csl.Length > 6)
                { // Valid data?
                    // A header pair that is not valid hex becomes a zero byte rather than an
                    // error, so a malformed header lands in column, row or group 0.
                    hdr = HexStringToByteArray(csl.Substring(0, 6));
                    cardValue = csl.Substring(6);
                    schemaList.Add(new CardSchemaItem(hdr[0], hdr[1], hdr[2], cardValue));
                    // The version line has also just been added as an ordinary item in group 0.
                    // Substring(10) skips the six header digits and the four characters of "Ver:".
                    if (csl.Substring(0,6)=="000000" && csl.Substring(6).StartsWith("Ver:"))
                    {
                        try
                        {
                            // Version needs at least major.minor, and a malformed string falls
                            // back to 0.1.
                            version = new Version(csl.Substring(10));
                        }
                        catch (Exception)
                        {
                            version = new Version("0.1");
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Converts pairs of hex digits to bytes, high digit first and case-insensitive, so "1F"
        /// gives 31. A trailing odd character is ignored, and a pair holding any non-hex character
        /// gives 0.
        /// </summary>
        private static byte[] HexStringToByteArray(string strIn)
        {
            strIn = strIn.ToUpper();
            string s = "0123456789ABCDEF";
            byte[] b = new byte[strIn.Length / 2];
            for (int i = 0; i < (strIn.Length / 2); i++)
            {
                int n = s.IndexOf(strIn[i * 2 + 1]);
                int n2 = s.IndexOf(strIn[i * 2]);

                if (n2 >= 0 && n >= 0)
                {
                    b[i] = (byte)(n2 * 16 + n);
                }
                else
                {
                    b[i] = 0;
                }
            }
            return b;
        }

        /// <summary>
        /// Empties only the item list; the stored data and the version are kept.
        /// </summary>
        public void Clear()
        {
            schemaList.Clear();
        }


        public int Count
        {
            get
            {
                return schemaList.Count;
            }
        }

        /// <summary>
        /// Store a card dataset in the Card Schema object (hence it 'knows' the data it's handling
        /// </summary>
        public CardData DataList
        {
            get
            {
                return dataList;
            }
            // The flags are recomputed from scratch on every assignment, and assigning null clears
            // them all.
            set
            {
                dataList = value;
                // Set the IsMultipleData check on any items that appear more than once in the Card Data
                foreach (CardSchemaItem schemaItem in schemaList)
                {
                    if (dataList == null)
                    {
                        schemaItem.IsMultipleData = false;
                    }
                    else
                    {
                        string[] tags = schemaItem.SplitTags();
                        foreach (string tag in tags)
                        {
                            CardDataItem[] dataItems = dataList.GetItems(tag);
                            if (dataItems != null)
                            {
                                // Several matches set the flag only when the first match has Depth
                                // above 1, and any match with children then forces it true. A
                                // later tag with data overwrites the result of an earlier one.
                                schemaItem.IsMultipleData = dataItems.Length > 1 && dataItems[0].Depth > 1;
                                foreach (CardDataItem dataItem in dataItems)
                                {
                                    if (dataItem.HasItems)
                                    {
                                        schemaItem.IsMultipleData = dataItem.HasItems;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 0.0 when no version line was parsed, and 0.1 when one was present but unreadable.
        /// </summary>
        public Version SchemaVersion
        {
            get
            {
                return version;
            }
        }


        /// <summary>
        /// Builds a text preview of one item: two spaces per column, then the tag text with each
        /// &lt;tag&gt; replaced by its value. DataList must be set first. Splitting on '&lt;' and
        /// '&gt;' also yields the literal text between tags, and that text is looked up the same
        /// way.
        /// </summary>
        public string ParseData(CardSchemaItem item)
        {
            string processedText = string.Empty;
            int col;
            // set the leading spaces to identify the schema data
            for (col = 0; col < item.Column; col++)
            {
                processedText += "  ";
            }
            processedText += item.Tags;
            string[] tags = item.Tags.Split("<>".ToCharArray());
            foreach (string tag in tags)
            {
                string value = string.Empty;
                CardDataItem[] dataItems = dataList.GetItems(tag);
                if (dataItems.Length == 1)
                {
                    CardDataItem dataItem = dataItems[0];
                    value = dataItem.Value;
                    string matchText = string.Format("<{0}>", tag);
                    processedText = processedText.Replace(matchText, value);
                }
                else if (dataItems.Length > 1)
                {
                    // A tag with several values copies all text built so far once per value,
                    // joined by "\n\r". For example, "  <Q>" with values A and B becomes "  A\n\r
                    // B", and tags after it are then replaced in every copy.
                    string lineStart = processedText;
                    processedText = string.Empty;
                    for (int n = 0; n < dataItems.Length; n++)
                    {
                        if (n > 0)
                        {
                            processedText += "\n\r";
                        }
                        CardDataItem dataItem = dataItems[n];
                        value = dataItem.Value;
                        string matchText = string.Format("<{0}>", tag);
                        processedText += lineStart.Replace(matchText, value);
                    }
                }
            }
            return processedText;
        }

        /// <summary>
        /// Returns an array of card schema items in a specified group.
        /// </summary>
        public CardSchemaItem[] GetSchemaGroupItems(byte group)
        {
            // Keeps schema file order, which BuildRenderLines relies on.
            List<CardSchemaItem> groupItems = new List<CardSchemaItem>();
            foreach (CardSchemaItem schemaItem in schemaList)
            {
                if (schemaItem.Group == group)
                {
                    groupItems.Add(schemaItem);
                }
            }
            return groupItems.ToArray();
        }

        int maxCols;

        /// <summary>
        /// Builds a list of render line objects that are used to parse rendering information
        /// </summary>
        private List<SchemaRenderLine> BuildRenderLines(byte group)
        {
            // Consecutive items with the same row are joined with '|', and a change of row starts
            // a new line. Two same-row items separated by another row therefore end up on separate
            // lines. Example: row 1 "Name:<P:N>", row 1 "<P:S>" and row 2 "Exp:<P:E>" give
            // "Name:[P:N]|[P:S]" and "Exp:[P:E]".
            List<SchemaRenderLine> lines = new List<SchemaRenderLine>();
            string lineText = string.Empty;
            CardSchemaItem[] schemaItems = GetSchemaGroupItems(group);
            SchemaRenderLine line = new SchemaRenderLine();
            line.data = this.dataList;
            // Row -1 never equals a byte row, so the first item always takes the new-row branch.
            line.Row = -1;
            maxCols = 0;
            foreach (CardSchemaItem item in schemaItems)
            {
                maxCols = item.Column > maxCols ? item.Column : maxCols;
                if (item.Row != line.Row)
                {
                    // An empty pending text means no line is flushed, so the first line object is
                    // reused and takes the first item's column as its Indent.
                    if (!string.IsNullOrEmpty(lineText))
                    {
                        // replace carets with square brackets
                        line.text = lineText.Replace('<', '[').Replace('>', ']');
                        // Square brackets are what SchemaRenderLine splits its text on to find
                        // tags.
                        lines.Add(line);
                        line = new SchemaRenderLine();
                        line.Indent = item.Column;
                        line.data = this.dataList;
                    }
                    line.Row = item.Row;
                    line.Indent = item.Column;
                    lineText = item.Tags;
                }
                else
                {
                    lineText += "|" + item.Tags;
                }

                // Flags go on the line the item joined, so one repeating or multi-tag item marks
                // its whole line.
                if (item.IsMultipleData)
                {
                    line.isRepeat = true;
                }
                if (item.HasMultpleTags)
                {
                    line.isMultiTag = true;
                }
            }

            // Flushes the last pending line. A group with no items gives an empty list.
            if (!string.IsNullOrEmpty(lineText))
            {
                // replace carets with square brackets
                line.text = lineText.Replace('<', '[').Replace('>', ']');
                lines.Add(line);
            }
            return lines;
        }

        /// <summary>
        /// A simple method that converts text to a valid XML element name
        /// </summary>
        public static string ConvertToXmlName(string name)
        {
            // Keeps only letters and digits, so "Expiry Date:" becomes "ExpiryDate". Text
            // containing neither gives an empty string.
            StringBuilder sb = new StringBuilder();
            foreach (char c in name)
            {
                if (Char.IsLetterOrDigit(c))
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

		/// <summary>
		/// Render card data as an XML string based on the supplied display schema items
		/// </summary>
		public string RenderAsXML(byte group)
		{
			// Joins each line's string XML with no enclosing element, so the result is a fragment.
			List<SchemaRenderLine> lines = BuildRenderLines(group);
			StringBuilder xml = new StringBuilder();

			foreach (SchemaRenderLine line in lines)
			{
				xml.Append(line.RenderXML());
			}

            return xml.ToString();
		}

        /// <summary>
        /// Return a string array of lines, to be rendered as text on to the card. This method is generic
        /// and designed for non-postscript printing
        /// </summary>
        public string[] RenderAsLines(byte group)
        {
            // Each line's text may hold several lines. Splitting on '\r' and '\n' separately
            // leaves an empty entry inside every line ending.
            List<SchemaRenderLine> lines = BuildRenderLines(group);
            List<string> renderedLines = new List<string>();
            int n;
            SchemaRenderLine line;
            for (n=0; n<lines.Count; n++)
            {
                line = lines[n];
                renderedLines.AddRange(line.RenderLines().Split("\r\n".ToCharArray()));
            }

            int len = 0;
            while (len < renderedLines.Count)
            {
                // Only entries that are exactly empty are removed, so whitespace-only lines stay.
                // The index advances only when nothing was removed, because RemoveAt shifts the
                // next entry into the same slot.
                if (string.IsNullOrEmpty(renderedLines[len]))
                {
                    // remove blank lines
                    renderedLines.RemoveAt(len);
                }
                else
                {
                    len++;
                }
            }
            return renderedLines.ToArray();
        }

		/// <summary>
		/// Write the schema data for the selected group using a streaming XML writer. This should be more
		/// memory efficient
		/// </summary>
		public void RenderAsXML(XmlWriter xmlWriter, byte group)
		{
			List<SchemaRenderLine> lines = BuildRenderLines(group);
			foreach (SchemaRenderLine line in lines)
			{
				line.WriteXML(xmlWriter);
			}
		}

        public string GetCSVHeader(byte group)
        {
            // Writes one quoted field per render line, in the same order GetCSVData uses for the
            // same group. Example: lines "Name:[P:N]" and "Exp:[P:E]" give "Name:","Exp:" each in
            // quotes.
            StringBuilder header = new StringBuilder();
            List<SchemaRenderLine> renderLines = BuildRenderLines(group);
            foreach (SchemaRenderLine line in renderLines)
            {
                // Once the first quoted field is written the length is at least 2, so every later
                // field gets a leading comma.
                if (header.Length > 1)
                {
                    header.Append(',');
                }
                header.Append(string.Format("\"{0}\"", line.HeaderText));
            }
            return header.ToString();
        }

        public string GetCSVData(byte group)
        {
            // Each field is the line's Value: tag values without the label, or a bracketed dump of
            // nested data for a repeating line.
            StringBuilder data = new StringBuilder();
            List<SchemaRenderLine> renderLines = BuildRenderLines(group);
            foreach (SchemaRenderLine line in renderLines)
            {
                if (data.Length > 1)
                {
                    data.Append(',');
                }
                data.Append(string.Format("\"{0}\"", line.Value));
            }
            return data.ToString();

        }
    }
}
