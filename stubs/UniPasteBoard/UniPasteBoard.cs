// Stand-in for the UniPasteBoard plug-in (device clipboard): the text is kept in memory.
public class UniPasteBoard
{
    static string clipBoard = "";

    public static void SetClipBoardString(string text)
    {
        clipBoard = text ?? "";
    }

    public static string GetClipBoardString()
    {
        return clipBoard;
    }
}
