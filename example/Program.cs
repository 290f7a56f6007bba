/*
 * Prints each table name that DataBaseTable_list_user puts into a CheckBoxList, followed by the
 * fields Table_Field loads for it, then each command-line argument beside its Sql2000_FieldType
 * result.
 */
using System;
using System.Web.UI.WebControls;
using Utility;

class Program
{
    static void Main(string[] args)
    {
        Utility_Help help = new Utility_Help();
        CheckBoxList tables = new CheckBoxList();
        CheckBoxList fields = new CheckBoxList();
        help.DataBaseTable_list_user(tables);
        foreach (ListItem table in tables.Items)
        {
            // One list serves every table; the tests expect each call to leave only that table's
            // fields, not to append to the previous ones.
            help.Table_Field(fields, table.Value);
            Console.Write(table.Value + ":");
            foreach (ListItem field in fields.Items)
            {
                Console.Write(" " + field.Value);
            }
            Console.WriteLine();
        }
        foreach (string name in args)
        {
            Console.WriteLine(name + " -> " + help.Sql2000_FieldType(name));
        }
    }
}
