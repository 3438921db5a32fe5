/*
 * Parses [id,name] pairs out of text into TeacherEntity objects: "[3, A][12,B ]" gives (3,"A") and
 * (12,"B"), and a name may hold any character except ].
 */
using System;
using System.Collections.Generic;

namespace Veldavio.Product.IxneRen
{
	public class Teacher
	{
		public static List<TeacherEntity> getTeacher(string value){
		   System.Text.RegularExpressions.Regex re =new System.Text.RegularExpressions.Regex("\\[(?<id>\\d+)\\,(?<name>[^\\]]*)\\]", System.Text.RegularExpressions.RegexOptions.IgnoreCase); 
		   List<TeacherEntity> list=new List<TeacherEntity>();
		   if(re.IsMatch(value)){
		   	System.Text.RegularExpressions.MatchCollection c=re.Matches(value);
		   	foreach(System.Text.RegularExpressions.Match m in c){
		   		TeacherEntity t=new TeacherEntity();
		   		// int.Parse throws OverflowException when the digit run is beyond the Int32 range.
		   		t.id=int.Parse(m.Groups["id"].Value);
		   		t.name=m.Groups["name"].Value.Trim();
		   		list.Add(t);
		   	}
		   }
		   return list;
		}
	}
	
	public class TeacherEntity{
		public int id{get;set;}
		public string name{get;set;}
	}
}
