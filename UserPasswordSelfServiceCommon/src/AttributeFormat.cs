/*
 * Lists the input controls a user attribute can be shown with, from plain text to telephone
 * fields.
 */
namespace UserPasswordSelfServiceCommon
{
    /// <summary>
    /// Attribute formats for the user attributes
    /// </summary>
    public enum AttributeFormat
    {
        Text = 0,
        DropDown = 1,
        ComboBox = 2,
        MultiString = 3,
        SearchBox = 4,
        MultiLine = 5,
        Telephone = 6,
    }
}
