// Stands in for the Android API (Android.Database).
namespace Android.Database
{
    public interface ICursor
    {
        int GetColumnIndex(string columnName);
        string GetString(int columnIndex);
        bool MoveToFirst();
    }
}
