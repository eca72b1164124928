/// <summary>
/// Cell kinds for an Excel table, numbered explicitly as None 0, TextField 1, Label 2 and Popup 3.
/// </summary>
public enum ExcelTableCellType
{
    None = 0,
    TextField = 1,
    Label = 2,
    Popup = 3
}
