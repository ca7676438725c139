/*
 * Callbacks through which a DocumentParser gets its document and output mode and reports changes
 * to the name and content.
 */
namespace BelraFen
{
    public interface IDocumentParserDelegate
    {
        DocumentForm documentToParse(DocumentParser parser);

        void OnDocumentNameChangedEvent(DocumentParser parser);

        void OnDocumentContentChangedEvent(DocumentParser parser);

        bool plaintextOnly(DocumentParser parser);
    }
}
