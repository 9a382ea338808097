/*
 * Carries one piece of plain text for translation.
 */
namespace DORNEVIO.Entities;

public class TranslateEntity
{
    public string PlainText { get; set; }
}
