/*
 * Fills web CheckBoxList controls from the SQL Server system catalog and maps SQL column type
 * names to C# type names. DataBaseTable_list_user lists user tables, and Table_Field lists the
 * columns of one of them. Both run their queries through the shared db field and clear the list
 * before adding items.
 */
using System;
using System.Text;
using System.Web.UI.WebControls;
using System.Data;
using System.Data.SqlClient;
using System.Web;

namespace Utility
{
    public class Utility_Help
    {
        /// <summary>
        /// Both catalog queries go through this one instance, which is created along with each
        /// Utility_Help.
        /// </summary>
        DataBase.SqlServer db = new DataBase.SqlServer("connStr[N25175_School]");
        public void DataBaseTable_list_user(CheckBoxList d1)
        {
            d1.Items.Clear();
            // xtype 'U' limits sysobjects to user tables, and dtproperties is filtered out by
            // name.
            DataTable sTable_List = db.DataTable("select name from sysobjects d where xtype='U'  and d.name<>'dtproperties'");

            if (sTable_List.Rows.Count > 0)
            {
                for (int i = 0; i < sTable_List.Rows.Count; i++)
                {
                    // The single selected column, the table name, serves as both the item text and
                    // its value.
                    d1.Items.Add(new ListItem(sTable_List.Rows[i].ItemArray[0].ToString(), sTable_List.Rows[i].ItemArray[0].ToString()));
                }
            }
            else
            {
                d1.Items.Clear();
            }
        }

        /// <summary>
        /// 绑定字段
        /// </summary>
        public void Table_Field(CheckBoxList d1,string tablename)
        {
            // Clearing first keeps a reused list from piling up columns of an earlier table.
            d1.Items.Clear();
            StringBuilder sbsql = new StringBuilder();
            sbsql.Append("SELECT ");
            // Table name and description appear only on the row with colorder 1 and are blank on
            // every other row.
            sbsql.Append(" 表名=case when a.colorder=1 then d.name else '' end, ");
            sbsql.Append(" 表说明=case when a.colorder=1 then isnull(f.value,'') else '' end, ");
            sbsql.Append(" 字段序号=a.colorder,");
            sbsql.Append(" 字段名=a.name,");
            sbsql.Append(" 标识=case when COLUMNPROPERTY( a.id,a.name,'IsIdentity')=1 then '√'else '' end, ");
            // A column is marked as a key when it belongs to an index named like a PK object on
            // the same table.
            sbsql.Append(" 主键=case when exists(SELECT 1 FROM sysobjects where xtype='PK' and parent_obj=a.id and name in ( ");
            sbsql.Append(" SELECT name FROM sysindexes WHERE indid in( ");
            sbsql.Append(" SELECT indid FROM sysindexkeys WHERE id = a.id AND colid=a.colid ");
            sbsql.Append(" ))) then '√' else '' end, ");
            sbsql.Append(" 类型=b.name, ");
            sbsql.Append(" 占用字节数=a.length, ");
            sbsql.Append(" 长度=COLUMNPROPERTY(a.id,a.name,'PRECISION'), ");
            sbsql.Append(" 小数位数=isnull(COLUMNPROPERTY(a.id,a.name,'Scale'),0), ");
            sbsql.Append(" 允许空=case when a.isnullable=1 then '√'else '' end, ");
            sbsql.Append(" 默认值=isnull(e.text,''), ");
            sbsql.Append(" 字段说明=isnull(g.[value],'') ");
            sbsql.Append(" FROM syscolumns a ");
            sbsql.Append(" left join systypes b on a.xusertype=b.xusertype ");
            sbsql.Append(" inner join sysobjects d on a.id=d.id and d.xtype='U' and d.name<>'dtproperties' ");
            sbsql.Append(" left join syscomments e on a.cdefault=e.id ");
            // Column descriptions match sysproperties on colid. The join on f uses smallid 0,
            // which holds the table-level description.
            sbsql.Append(" left join sysproperties g on a.id=g.id and a.colid=g.smallid ");
            sbsql.Append(" left join sysproperties f on d.id=f.id and f.smallid=0 ");
            // Doubling quotes keeps the name literal, so O'Brien becomes O''Brien. A null name
            // becomes empty, matches no table and leaves the list empty.
            sbsql.Append(" where d.name='" + (tablename ?? "").Replace("'", "''") + "' ");
            sbsql.Append(" order by a.id,a.colorder ");

            DataTable sfield_List = db.DataTable(sbsql.ToString());
            if (sfield_List.Rows.Count > 0)
            {
                for (int i = 0; i < sfield_List.Rows.Count; i++)
                {
                    // Only the column name is used, and items keep the colorder sequence from the
                    // ORDER BY.
                    d1.Items.Add(new ListItem(sfield_List.Rows[i]["字段名"].ToString(), sfield_List.Rows[i]["字段名"].ToString()));
                }
            }
            else
            {
                d1.Items.Clear();
            }
        }

        /// <summary>
        /// 返回类型
        /// </summary>
        public string Sql2000_FieldType(string Field)
        {
            // Comparison is exact and case-sensitive, so "INT", "decimal" or "money" all return an
            // empty string.
            string fieldtype = "";
            if (Field == "datetime" || Field == "smalldatetime")
                fieldtype= "DateTime";
            else if (Field == "char" || Field == "nchar" || Field == "ntext" || Field == "nvarchar" || Field == "text" || Field == "varchar")
                fieldtype = "string";
            else if (Field == "bit")
                fieldtype = "bool";
            else if (Field == "int")
                fieldtype = "int";
            else if (Field == "float")
                fieldtype = "double";
            return fieldtype;
        }
    }
}
