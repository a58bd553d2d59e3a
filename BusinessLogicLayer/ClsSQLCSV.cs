namespace ExportCSV.Classes
{
    // The pages construct it and call nothing on it.
    public class ClsSQLCSV
    {
    }
}
