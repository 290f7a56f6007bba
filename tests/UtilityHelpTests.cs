/*
 * Checks Utility_Help against a TDS server started once on the loopback port and seeded with three
 * tables, one with an apostrophe in its name. Each test reads back the item Values that
 * Utility_Help wrote into a CheckBoxList, or the strings Sql2000_FieldType returns.
 */
using System.Linq;
using System.Web.UI.WebControls;
using Utility;
using Xunit;

public class UtilityHelpTests
{
    static UtilityHelpTests()
    {
        // The first word of each string is a table name and the rest are its fields; the static
        // constructor runs before any test here, so the server is listening before Utility_Help
        // connects.
        SqlServerStandIn.Serve(new string[] { "Student Id Name Age", "O'Brien Id", "Course Id Title" });
    }

    static string[] Values(CheckBoxList list)
    {
        return list.Items.Cast<ListItem>().Select(item => item.Value).ToArray();
    }

    [Fact]
    public void DataBaseTable_list_user_lists_the_tables_in_order()
    {
        CheckBoxList list = new CheckBoxList();
        // The leftover "Old" item must be gone afterwards, so the list is expected to be cleared
        // before it is filled.
        list.Items.Add("Old");
        new Utility_Help().DataBaseTable_list_user(list);
        Assert.Equal(new string[] { "Student", "O'Brien", "Course" }, Values(list));
    }

    [Fact]
    public void Table_Field_lists_the_fields_of_the_named_table_only()
    {
        Utility_Help help = new Utility_Help();
        CheckBoxList list = new CheckBoxList();
        help.Table_Field(list, "Student");
        Assert.Equal(new string[] { "Id", "Name", "Age" }, Values(list));
        // The server reads the name from d.name='…' and turns a doubled quote back into one, so
        // this only matches if the apostrophe arrives escaped as ''.
        help.Table_Field(list, "O'Brien");
        Assert.Equal(new string[] { "Id" }, Values(list));
        help.Table_Field(list, "Nobody");
        Assert.Empty(Values(list));
        // An unknown name and a null name are both expected to leave the list empty.
        help.Table_Field(list, null);
        Assert.Empty(Values(list));
    }

    [Fact]
    public void Sql2000_FieldType_maps_each_listed_type_and_nothing_else()
    {
        // Names and expected types pair by index; the empty string and "decimal" are both expected
        // to map to "".
        string[] names = { "datetime", "smalldatetime", "", "char", "nchar", "ntext", "nvarchar", "text", "varchar", "bit", "int", "float", "decimal" };
        string[] types = { "DateTime", "DateTime", "", "string", "string", "string", "string", "string", "string", "bool", "int", "double", "" };
        Assert.Equal(types, names.Select(new Utility_Help().Sql2000_FieldType).ToArray());
    }
}
