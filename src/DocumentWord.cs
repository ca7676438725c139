/*
 * Holds one run of text together with its font attributes, and turns those attributes into CSS. It
 * also provides the text cleaner that DocumentParagraph uses. cssStyle compares each word against
 * the previous one, so a sequence of words emits only the properties that change.
 */
using System;

namespace BelraFen
{
    public class DocumentWord
    {
        /// <summary>
        /// Already passed through CleanString by the constructor.
        /// </summary>
        public string plainText;
        private int fontSize;
        private string fontFamily;
        private bool bold;
        private bool underline;
        private bool italic;
        private bool subscript;
        private bool superscript;

        public DocumentWord(string text)
        {
            this.plainText = DocumentWord.CleanString(text);
            // Defaults are 12pt, an empty font family and every flag off.
            this.fontSize = 12;
            this.fontFamily = "";
            this.bold = false;
            this.underline = false;
            this.italic = false;
            this.subscript = false;
            this.superscript = false;
        }

        /// <summary>
        /// With null, every property is written. Otherwise only the differing ones are written, and
        /// an identical word yields "", which DocumentParagraph treats as needing no span. Example:
        /// previous bold at 12pt and this one bold at 14pt gives only "font-size: 14pt; ".
        /// </summary>
        public string cssStyle(DocumentWord differs)
        {
            string styleStr = "";

            if (differs == null || this.underline != differs.underline)
            { styleStr += "text-decoration: " + ((this.underline) ? "underline" : "none") + "; "; }
            if (differs == null || this.fontSize != differs.fontSize)
            { styleStr += "font-size: " + this.fontSize + "pt; "; }
            if (differs == null || this.fontFamily != differs.fontFamily)
            { styleStr += "font-family: " + this.fontFamily + "; "; }
            if (differs == null || this.bold != differs.bold)
            { styleStr += "font-weight: " + ((this.bold) ? "bold" : "normal") + "; "; }
            if (differs == null || this.italic != differs.italic)
            { styleStr += "font-style: " + ((this.italic) ? "italic" : "normal") + "; "; }
            // Subscript takes precedence when both flags are set.
            if ((differs == null) || 
                (this.subscript != differs.subscript) || 
                (this.superscript != differs.superscript))
            { styleStr += "vertical-align: " + ((this.subscript) ? "text-bottom" : ((this.superscript) ? "text-top" : "normal")) + "; "; }
            
            return (styleStr);
        }

        /// <summary>
        /// Escapes the HTML special characters, turns U+00A0 into &amp;nbsp;, removes most control
        /// characters and maps some C1 code points to ASCII.
        /// </summary>
        public static string CleanString(string strDirty)
        {
            string c = strDirty;
            // Must run first; run later, it would also escape the ampersands of the entities added
            // below.
            c = c.Replace("&", "&amp;");
            c = c.Replace("<", "&lt;");
            c = c.Replace(">", "&gt;");
            // '~' marks a tag in DocumentParagraph, so a typed one goes out as its entity.
            c = c.Replace("~", "&#126;");
            c = c.Replace(new string((char) 160, 1), "&nbsp;");
            // Removes codes 1 to 7; the later loops remove only 11 and then 14 to 30, so 0, 8, 9,
            // 10, 12, 13 and 31 are kept.
            for (int i = 1; i < 8; i++)
            {
                c = c.Replace(new string((char) i, 1), "");
            }
            
            for (int j = 11; j < 12; j++)
            {
                c = c.Replace(new string((char) j, 1), "");
            }
            for (int k = 14; k < 31; k++)
            {
                c = c.Replace(new string((char) k, 1), "");
            }
            // Each of these maps one code point to ASCII text; 0x85 becomes three characters and
            // 0x99 two, so the result can grow longer.
            c = c.Replace(new string((char) 0x82, 1), ",");
            c = c.Replace(new string((char) 0x85, 1), "...");
            c = c.Replace(new string((char) 0x91, 1), "'");
            c = c.Replace(new string((char) 0x92, 1), "'");
            c = c.Replace(new string((char) 0x93, 1), "\"");
            c = c.Replace(new string((char) 0x94, 1), "\"");
            c = c.Replace(new string((char) 0x95, 1), "-");
            c = c.Replace(new string((char) 0x96, 1), "-");
            c = c.Replace(new string((char) 0x97, 1), "-");
            c = c.Replace(new string((char) 0x99, 1), "TM");
            return c;
        }
    }
}
