/*
 * Maps plain objects onto MySQL rows by reflection. An entity's public properties are its columns
 * unless marked NotMapping, and the property marked Primary is its key. Set fills properties from
 * a DataRow, and GetKeysAndValues and GetSqlStatmentFieldsPairs turn properties into name/value
 * pairs and SQL fragments. Push, Get, Update and Remove hand the entity to its Connection, which
 * builds the statements. The table name comes from the TableName property or, when that is empty,
 * from the class's TableName attribute, and is then written back into the property.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Veldavio;

namespace Cara
{ 
    namespace Attribute
    {
        /// <summary>
        /// Keeps a property out of GetKeysAndValues and update field lists, though Set still fills
        /// it when a column of that name is present.
        /// </summary>
        public class NotMapping : System.Attribute
        { }
        /// <summary>
        /// GetPrimaryName takes the first public property carrying this mark, and that key drives
        /// CheckPrimary, Get, Update and Delete.
        /// </summary>
        public class Primary : System.Attribute
        { }
        /// <summary>
        /// Names the table of an entity class: [Cara.Attribute.TableName("people")].
        /// </summary>
        public class TableName : System.Attribute
        {
            private string name;
            public TableName(string name)
            {
                this.name = name;
            }
            public string GetValue()
            {
                return name;
            }
        }


    }

    public class Entity
    {
        [Cara.Attribute.NotMapping]
        public string Message { get; set; }

        /// <summary>
        /// 表名
        /// </summary>        
        [Cara.Attribute.NotMapping]
        public string TableName { get; set; }
        /// <summary>
        /// 数据库连接
        /// </summary>
				 		
        [Cara.Attribute.NotMapping]
        public InterfaceConnection Connection
        {
            get;
            set;
        }
       

        /// <summary>
        /// Copies each column into the property of the same name, ignoring case; columns with no
        /// property are skipped. A null DataRow (no row found) sets Message and changes nothing.
        /// </summary>
        public void Set(System.Data.DataRow dr)
        {
            if (dr == null)
            {
                this.Message = "未找到数据";
                return;
            }
            var type = this.GetType();
            var ps = type.GetProperties();

            // Column and property names are both lower-cased before comparing, so a column
            // "UserName" fills a property Username; the inner loop stops at the first match.
            foreach (System.Data.DataColumn dc in dr.Table.Columns)
            {

                var colname = dc.ColumnName.ToLower().Trim();
                foreach (var p in ps)
                {
                    if (p.Name.ToLower().Trim() == colname)
                    {

                        // Enum.Parse accepts both a member name and its number in text, so a
                        // stored "Active" or "2" both work; text naming no member throws.
                        if (p.PropertyType.IsEnum)
                        {
                            var o = Enum.Parse(p.PropertyType, dr[colname].ToString());
                            p.SetValue(this, o, null);
                        }
                        else if (p.PropertyType.Name == "Int32")
                        {
                            // A DBNull or non-numeric value makes TryParse fail, so the property
                            // becomes 0 instead of throwing.
                            var o = dr[colname].ToString();
                            int i = 0;
                            Int32.TryParse(o, out i);
                            p.SetValue(this, i, null);
                        }
                        else if (p.PropertyType.Name == "DateTime")
                        {
                            // MySQL zero dates arrive as an invalid MySqlDateTime and cannot be
                            // converted, so they map to DateTime.MinValue.
                            if (dr[colname] is MySql.Data.Types.MySqlDateTime z && !z.IsValidDateTime)
                            {
                                p.SetValue(this, DateTime.MinValue, null);
                            }
                            else
                            {
                                var o = Convert.ChangeType(dr[colname], p.PropertyType);
                                p.SetValue(this, o, null);
                            }
                        }
                        else
                        {
                            // DBNull converted into a numeric property such as decimal throws
                            // InvalidCastException here.
                            var o = Convert.ChangeType(dr[colname], p.PropertyType);
                            p.SetValue(this, o, null);
                        }
                        break;
                    }
                }
            }
        }
        /// <summary>
        /// 检查键是否为主键
        /// </summary>
        private bool IsPrimary(PropertyInfo p)
        {
            var attr = p.GetCustomAttributes(true);
            foreach (var o in attr)
            {
                if (o is Cara.Attribute.Primary)
                    return true;
            }
            return false;
            
        }

        /// <summary>
        /// 检查键是否拥有null值
        /// </summary>
        private bool IsNullValue(PropertyInfo p)
        {
            var v = p.GetValue(this, null);
            return v == null;
        }
        private bool IsNotMapping(PropertyInfo p)
        {
            var attr = p.GetCustomAttributes(true);
            foreach (var o in attr)
            {
                if (o is Cara.Attribute.NotMapping)
                    return true;
            }
            return false;

        }
        /// <summary>
        /// Only the property name is lowered, so field must already be lower case, as the keys from
        /// GetKeysAndValues are; a name that matches no property counts as mapped.
        /// </summary>
        private bool IsNotMapping(string field)
        {
            var type = this.GetType();
            var ps = type.GetProperties();
            foreach (var p in ps)
            {
                if (p.Name.ToLower() == field)
                {
                    var attr = p.GetCustomAttributes(true);
                    foreach (var o in attr)
                    {
                        if (o is Cara.Attribute.NotMapping)
                            return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取主键字段名
        /// </summary>
        public string GetPrimaryName()
        {
            // With more than one Primary property, the winner depends on reflection order; with
            // none the result is "".
            var type = this.GetType();
            var ps = type.GetProperties();
            foreach (var p in ps)
            {
                if (IsPrimary(p))
                    return p.Name.ToLower();
            }
            return "";
        }
        /// <summary>
        /// 获取主键的值
        /// </summary>
        public Object GetPrimaryValue()
        {
            var field=GetPrimaryName();
            if ( !String.IsNullOrEmpty(field) )
                return GetFieldValue(field);
            return null;
        }
        
        private string GetPrimaryDataType()
        {
            var type = this.GetType();
            var ps = type.GetProperties();
            foreach (var p in ps)
            {
                if (IsPrimary(p))
                {
                    return p.PropertyType.Name;
                }

            }
            return "";
        }
        
        /// <summary>
        /// Fails, writing Message, when the key value is empty or is an Int32 equal to 0, as with a
        /// new entity whose int key was never set.
        /// </summary>
        public bool CheckPrimary()
        {
            var v = GetPrimaryValue();
            if (Veldavio.common.IsEmpty(v))
            {
                this.Message = "主值健不能为空";
                return false;
            }
            else
            {
                if (GetPrimaryDataType() == "Int32")
                {
                    if (Int32.Parse(v.ToString()) == 0)
                    {
                        this.Message = "主键值不能等于0";
                        return false;
                    }
                    
                }
            }
            return true;
            
        }

        /// <summary>
        /// A failed check gives null, which Delete treats as having no key.
        /// </summary>
        public Tuple<string,object> GetPrimaryAndValue()
        {

            if(CheckPrimary())
                return new Tuple<string,object>(GetPrimaryName(),GetPrimaryValue());
            return null;
        }
        /// <summary>
        /// 检查是否存在字段
        /// </summary>
        public bool IsExistField(string field)
        {
            var type = this.GetType();
            var ps = type.GetProperties();
            foreach (var p in ps)
            {
                if (p.Name.ToLower() == field.ToLower())
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// 获取字段的值
        /// </summary>
        public object GetFieldValue(string field)
        {
            // Names match ignoring case; an unknown field and a property holding null both give
            // null.
            if (IsExistField(field))
            {
                var type = this.GetType();
                var ps = type.GetProperties();
                foreach (var p in ps)
                {
                    if (p.Name.ToLower() == field.ToLower())
                    {
                        return p.GetValue(this, null);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Every property matching ignoring case is set. A null v throws for enums (ToString) and
        /// for value types (ChangeType).
        /// </summary>
        public void SetFieldValue(string field, object v)
        {
            var type = this.GetType();
            var ps = type.GetProperties();
            foreach (var p in ps)
            {
                if (p.Name.ToLower() == field.ToLower())
                {
                    if (p.PropertyType.IsEnum)
                    {
                        var obj = Enum.Parse(p.PropertyType, v.ToString());
                        p.SetValue(this, obj, null); 
                    }
                    else
                    {
                        var obj = Convert.ChangeType(v, p.PropertyType);
                        p.SetValue(this, obj, null);
                    }
                }
            }
        }
        /// <summary>
        /// 获取属性名和值，可选排除null的
        /// </summary>
        /// <param name="WithoutNullValue"></param>
        public IEnumerable<KeyValuePair<string, Object>> GetKeysAndValues(bool WithoutNullValue=true)
        {
            var type = this.GetType();
            var ps = type.GetProperties();
            foreach (var p in ps)
            {
                if (IsNotMapping(p))
					continue;
                // With the default true, null properties are skipped, so an insert leaves those
                // columns to their database defaults; with false they are yielded with "" in place
                // of null.
                if (WithoutNullValue)//忽略值为null的属性
                    if (IsNullValue(p))
                        continue;
                // Keys are lower-cased property names, which the connection reuses as the ?name
                // markers of its statements.
                yield return new KeyValuePair<string, object>(p.Name.ToLower(), IsNullValue(p) ? "" : p.GetValue(this, null)); 

            }

        }
        /// <summary>
        /// The attribute is consulted only when the property is empty, so a name set in code wins;
        /// when both are empty this sets Message and returns false.
        /// </summary>
        bool checkTableName()
        {
			//1.如果属性没设置，使用attributes值
            if (this.TableName.IsEmpty())
            {
                var attr=this.GetCustomAttribute("TableName");
                if (attr!=null)
                {
					this.TableName=((Cara.Attribute.TableName)attr).GetValue();
                }
                
            }

            //2.再检测是否为空
            if (this.TableName.IsEmpty())
            {
                this.Message = "表名不能为空";
                return false;
            }
            return true;
        }
        public string GetTableName()
        {
            // The check's result is not used; callers test the returned name for emptiness
            // themselves.
            checkTableName();
            return this.TableName;
        }

        /// <summary>
        /// 获取自定义属性值，
        /// 如果设置了属性，则使用属性值，否则返回Null
        /// </summary>
        private object GetCustomAttribute(string attrname)
        {
            var type = this.GetType();
            var attrs = type.GetCustomAttributes(true);
            foreach (var o in attrs)
            {
                // Attributes are matched by simple type name ignoring case, so "TableName" finds
                // Cara.Attribute.TableName.
                if (o.GetType().Name.ToLower() == attrname.ToLower())
                    return o;
            }
            return null;
        }

        /// <summary>
        /// 转成sql语句用的fields等于的语句，适用于insert/update 语句
        /// </summary>
        public string GetSqlStatmentFieldsPairs(IEnumerable<KeyValuePair<string, object>> fields )
        {
            //fields参数为了让调用该方法的函数可以在静态参数如整型0时，取得的值更为准确。
            string sql=string.Empty;

            // The key is left out of the set list because Update puts it in the where clause. With
            // keys id and name and id as primary, the result is `name`=?name.
            string primary = GetPrimaryName().ToLower();
            sql += string.Join(",",
                from x in fields 
                where x.Key.ToLower() != primary && !IsNotMapping(x.Key)
                select "`" + x.Key + "`=?" + x.Key 
                );
            return sql;
        }
        #region 实现数据库接口
        /// <summary>
        /// Resolves the table name as checkTableName does, then inserts through Connection.Add. A
        /// missing name gives -1 with Message and never calls the connection.
        /// </summary>
        public int Push()
        {
			if(this.TableName.IsEmpty())
            {
                var attr=this.GetCustomAttribute("TableName");
                if ( attr is Cara.Attribute.TableName )
                {
					this.TableName=( attr as Cara.Attribute.TableName ).GetValue();
                }
                
            }

            //2.再检测是否为空
            if (this.TableName.IsNotEmpty())
            {
                return this.Connection.Add(this);
            }

            this.Message = "表名为空，不能执行";
            return -1;
        }
        /// <summary>
        /// Loads the row with that key into this object; when the row is missing, Set receives
        /// null and sets Message.
        /// </summary>
        public void Get(object primaryKey)
        {
            var t=GetTableName();
            var k=GetPrimaryName();
            if (t.IsNotEmpty()&&k.IsNotEmpty())
            {
                // The key value is bound as ?k, while the table and key names are spliced into the
                // text inside backticks.
                var dr = this.Connection.GetOne("select * from `" + t + "` where `" + k + "`=?k", primaryKey);
                this.Set(dr);
            }
            else{this.Message="表名(tablename="+t+")或主键(primary="+k+")不能为空";}
        }
        /// <summary>
        /// Remove and Update leave table and key checks to the connection, so on failure the -1
        /// comes back and Message is set on the connection, not on the entity.
        /// </summary>
        public int Remove()
        {
            return this.Connection.Delete(this);         
        }
        public int Update()
        {
            return this.Connection.Update(this);         
        }
        #endregion
    }
}
