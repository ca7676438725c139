/*
 * Holds one paragraph of text and renders it as an HTML fragment. Tags are kept out of the text
 * itself: each one is stored in htmlTags, and a '~' marks its place, which is safe because
 * CleanString escapes any typed '~'. When the text changes after HTML has been built, a character
 * diff carries the old markers into the new text. getHtmlText then puts the tags back, in order.
 */
namespace BelraFen
{
    using System;
    using System.Collections.Generic;

    public class DocumentParagraph
    {
        /// <summary>
        /// Marks where a stored tag belongs in plainText and htmlText.
        /// </summary>
        private const char TAG_REPLACE_CHAR = '~';
        /// <summary>
        /// Hash of the raw text as passed in, taken before cleaning.
        /// </summary>
        private int plainTextHash;
        /// <summary>
        /// When this list is not empty, refreshHtml builds the text from these words instead of
        /// from plainText.
        /// </summary>
        private List<DocumentWord> words = new List<DocumentWord>();
        private int alignment;
        private double leftIndent;
        private double rightIndent;
        private double spaceBefore;
        private double spaceAfter;
        private int listLevel;
        private string listString;
        private double listFontSize;

        // --- Table support
        public bool isCell;
        public int row;
        public int column;
        public double width;
        public double height;
        // -- Table support

        private string plainText = "";
        private string htmlText = "";
        /// <summary>
        /// Tags in the same order as their markers; getHtmlText takes them by running index, so the
        /// number of tags must equal the number of markers.
        /// </summary>
        private List<string> htmlTags = new List<string>();

        public DocumentParagraph(string paragraphText)
        {
            this.setupWithText(paragraphText);
        }

        public int getPlainTextHash()
        {
            return plainTextHash;
        }

        /// <summary>
        /// Produces one int per UTF-16 char for Diff.DiffInt; ignoreCase only matches if both texts
        /// are converted the same way.
        /// </summary>
        public static int[] DiffCharCodes(string aText, bool ignoreCase)
        {
            if (ignoreCase)
            {
                aText = aText.ToUpperInvariant();
            }
            int[] charCodes = new int[aText.Length];
            for (int j = 0; j < aText.Length; j++)
            {
                charCodes[j] = aText[j];
            }
            return charCodes;
        }

        /// <summary>
        /// Returns the new text with each '~' that the diff dropped from the old text put back at
        /// the point of deletion. Example: old "a~b", new "ab": the diff deletes A[1] at B position
        /// 1, so 'a' is copied, then '~', then 'b', giving "a~b".
        /// </summary>
        private static string DiffFormatMerged(string a_line, string b_line, Diff.Diff.Item[] diffs)
        {
            int j = 0;
            string output = "";
            for (int i = 0; i < diffs.Length; i++)
            {
                Diff.Diff.Item item = diffs[i];
                // Copies the unchanged run of new text up to where this change begins.
                while ((j < item.StartB) && (j < b_line.Length))
                {
                    output += b_line[j];
                    j++;
                }
                if (item.deletedA > 0)
                {
                    // Dropped old characters are discarded except markers, which keep their tags
                    // paired with htmlTags.
                    for (int k = 0; k < item.deletedA; k++)
                    {
                        if (a_line[item.StartA + k] == TAG_REPLACE_CHAR)
                        {
                            output += a_line[item.StartA + k];
                        }
                    }
                }
                // The inserted new characters follow after any kept markers.
                if (j < (item.StartB + item.insertedB))
                {
                    while (j < (item.StartB + item.insertedB))
                    {
                        output += b_line[j];
                        j++;
                    }
                }
            }
            // Copies the tail that follows the last change.
            while (j < b_line.Length)
            {
                output += b_line[j];
                j++;
            }
            return output;
        }

        public void setupWithText(string paragraphText)
        {
            this.plainTextHash = paragraphText.GetHashCode();
            paragraphText = DocumentWord.CleanString(paragraphText);
            // Unchanged text is a no-op once the HTML is built, so it is not rebuilt.
            if (!paragraphText.Equals(this.plainText) || this.htmlText.Equals(""))
            {
                // Once HTML exists, the old markers must survive the edit; on the first call the
                // cleaned text is simply stored.
                if (!this.htmlText.Equals(""))
                {
                    int[] charCodesA = DiffCharCodes(this.plainText, false);
                    int[] charCodesB = DiffCharCodes(paragraphText, false);
                    Diff.Diff.Item[] diffs = Diff.Diff.DiffInt(charCodesA, charCodesB);
                    paragraphText = DiffFormatMerged(this.plainText, paragraphText, diffs);
                    this.plainText = paragraphText;
                }
                else
                {
                    this.plainText = paragraphText;
                }
                // Emptying words makes refreshHtml take the plainText branch.
                this.words.Clear();
                this.refreshHtml();
            }
        }

        /// <summary>
        /// Each '~' is replaced by the next tag from htmlTags; any other character is copied
        /// unchanged.
        /// </summary>
        public string getHtmlText()
        {
            string output = "";
            int tagIndex = 0;
            for (int i = 0; i < htmlText.Length; i++)
            {
                if (htmlText[i] == TAG_REPLACE_CHAR)
                {
                    output += htmlTags[tagIndex];
                    tagIndex++;
                }
                else
                {
                    output += htmlText[i];
                }
            }

            if (output.Length <= 0)
            {
                output = "&nbsp;";
            }

            return output;
        }

        /// <summary>
        /// The text goes into a &lt;p&gt; carrying the left and right indents. An optional floated
        /// bullet div is placed before it. Top and bottom spacing goes on an outer div.
        /// </summary>
        private void refreshHtml()
        {
            string paragraphText = "";
            string paragraphStyle = "";

            // Convert the words to HTML
            if (this.words.Count > 0)
            {
                DocumentWord differs = null;
                int subspansOpen = 0;
                foreach (DocumentWord word in this.words)
                {
                    // Passing the previous word makes cssStyle return only the properties that
                    // changed. Each styled word therefore opens a nested span carrying just those
                    // changes, and all the spans close at the end.
                    string wordStyle = word.cssStyle(differs).Trim();
                    differs = word;
                    if (!wordStyle.Equals(""))
                    {
                        paragraphText += TAG_REPLACE_CHAR + word.plainText;
                        this.htmlTags.Add("<span style=\"" + wordStyle + "\">");
                        subspansOpen++;
                    }
                    else
                    {
                        paragraphText += word.plainText;
                    }
                }
                while (subspansOpen > 0)
                {
                    paragraphText += TAG_REPLACE_CHAR;
                    this.htmlTags.Add("</span>");
                    subspansOpen--;
                }
                // Stores the marker-bearing text so that later diffs in setupWithText see the
                // markers.
                this.plainText = paragraphText;
            }
            else
            {
                paragraphText = this.plainText;
            }
            // Convert the paragraph to HTML
            if (this.leftIndent > 0.0)
            {
                // The cast truncates, so 12.7 becomes 12px.
                paragraphStyle = paragraphStyle + "margin-left: " + ((int) this.leftIndent) + "px; ";
            }
            if (this.rightIndent > 0.0)
            {
                paragraphStyle = paragraphStyle + "margin-right: " + ((int) this.rightIndent) + "px; ";
            }
            if (!paragraphStyle.Trim().Equals(""))
            {
                paragraphText = "<p style=\"" + paragraphStyle + "\">" + paragraphText + "&nbsp;</p>";
                // Cleared so that it can now collect only the vertical spacing for the outer div.
                paragraphStyle = "";
            }
            else
            {
                paragraphText = "<p>" + paragraphText + "&nbsp;</p>";
            }
            if (this.spaceBefore > 0.0)
            {
                paragraphStyle = paragraphStyle + "margin-top: " + ((int) this.spaceBefore) + "px; ";
            }
            if (this.spaceAfter > 0.0)
            {
                paragraphStyle = paragraphStyle + "margin-bottom: " + ((int) this.spaceAfter) + "px; ";
            }
            // Add the list prefix
            if ((this.listLevel > 0) && !this.listString.Trim().Equals(""))
            {
                // Moves the bullet left by its width. Example: leftIndent 36, listString "1." (2
                // chars), listFontSize 12 gives 36 - 24 = 12px; a negative result is clamped to 0.
                int bulletIndent = (int) Math.Floor(this.leftIndent - (this.listString.Length * this.listFontSize));
                if (bulletIndent < 0)
                {
                    bulletIndent = 0;
                }
                paragraphText = "<div style=\"float:left; margin-left:" + bulletIndent + "px; \">" + this.convertBulletString(this.listString) + " </div>" + paragraphText;
            }
            /// License info to html
            if (!LicenceChecker.isLicenceValid())
            {
                paragraphText += "<div style=\"color:#7f7f7f;\">" + "This transcript has been produced by an unregistered version of Telrafen application." + "</div>";
            }
            // Wrap in the spacing div
            if (!paragraphStyle.Trim().Equals(""))
            {
                paragraphText = "<div style=\"" + paragraphStyle + "\">" + paragraphText + "</div>";
            }

            this.htmlText = paragraphText;
        }

        private string convertBulletString(string bulletString)
        {
            // Any single character at or above code 255 is replaced by "-"; longer strings pass
            // through unchanged.
            if ((bulletString.Length == 1) && (bulletString[0] >= 255))
            {
                bulletString = "-";
            }
            return bulletString;
        }
    }
}
