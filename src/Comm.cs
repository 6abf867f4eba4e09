using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using System.Collections;
using System.Text;
using System.Data;
using System.IO;
using DevAge.Drawing;
using DevAge.Windows.Forms;
using System.Web.Script.Serialization;
using Newtonsoft.Json;

namespace NurEmrMaintain
{
	/// <summary>
	/// Summary description for Comm.
	/// </summary>
	public class Comm
	{
		#region 静态变量
		public static string CurrPath="";		//当前窗口位置路径--格式如:0x01^0x02

        //登录配置用,取用于下拉
        public static string logonLoc = "";//科室ID＾科室名
        public static string DocId = "";
        public static string DocName = "";
        public static string logonLocName = "";

        public static string UserID = "";   //当前用户ID
        public static string MgPersonId = "";
        public static string UserName = "";//当前用户名
        public static string UserGroup = "";   //当前用户组ID
        public static string UGrp = "";   //当前用户组ID
        public static string UserCode = "";   //当前用户代码
        public static string UserDefaultLoc = "";   //当前用户默认科室ID
        public static string Server = "";//服务器ip
        public static string Port = "";//服务器端口

        public static string PWD = "";//密码连接数据库
        public static string User = "";//用户名连接数据库
        public static string NameSpace = "";//数据库连接
        public static int RegNoLen =0;


        public static Type ObjTyp;
        public static object Obj;
        public static string Hospital;
        public static string currPatname = "";
        public static string connectstr = "";
        public static XmlNode XCheck = null;

		#endregion
		 
        //窗体神情运行
        public static NurEmrMaintain.WebNurseEmrComm.DocServComm DocServComm = new NurEmrMaintain.WebNurseEmrComm.DocServComm();//声明sql

		//表格标头设置参数
		public SourceGrid.Cells.Views.ColumnHeader viewColumnHeader = new SourceGrid.Cells.Views.ColumnHeader(); 
		 
		/// <summary>
		/// Each instance builds its own header view with a light blue background, no border and
		/// black 10-point text, so changing one instance's viewColumnHeader does not affect
		/// another's.
		/// </summary>
		public Comm()//构造
		{
			//gridheader
			DevAge.Drawing.VisualElements.ColumnHeader vcolh=new DevAge.Drawing.VisualElements.ColumnHeader();
			vcolh.BackColor = Color.FromArgb(191,219,255);
			vcolh.Border = DevAge.Drawing.RectangleBorder.NoBorder;
			viewColumnHeader.Background = vcolh;
			viewColumnHeader.ForeColor = Color.Black;
			viewColumnHeader.Font = new Font("宋体",10f,FontStyle.Regular);
		}

        /// <summary>
        /// 加载下一天功能 
        /// </summary>
        /// <param name="DateCon">时间控件名</param>
        /// <returns>
        /// yyyy-mm-dd
        /// </returns>
        public static string getDateStr(DateTimePicker DateCon)
        {
            //加载下一天功能
            string RetSTr = DateCon.Value.Year.ToString() + "-" + DateCon.Value.Month.ToString() + "-" + DateCon.Value.Day.ToString();
            // The parts are not zero-padded, so month 3 and day 5 give "-3-5" rather than
            // "-03-05".
            return RetSTr;
        }

        /// <summary>
        /// Removes items from the end, one at a time, until none are left; an already empty box is
        /// left as it is.
        /// </summary>
        public static void ComClear(ComboBox com)//删除combox数据
        {
            while (com.Items.Count != 0)
            {
                int count = com.Items.Count;
                com.Items.RemoveAt(count - 1);
            }
        }

        /// <summary>
        /// Swaps the selected item with the one above it. A selection at index 0, or no selection
        /// (-1), leaves the list unchanged. Every item involved must be a ComboBoxItem, or the cast
        /// throws InvalidCastException.
        /// </summary>
        public static void moveUpListBox(ListBox ListBox1)//向上移动列表框项目
        {
            if (ListBox1.SelectedIndex > 0)
            {
                int i = ListBox1.SelectedIndex;
                ComboBoxItem tempItem =(ComboBoxItem) ListBox1.Items[i-1];
                // The item above was saved in tempItem first, so it survives being overwritten
                // here.
                ListBox1.Items[i-1] = ListBox1.SelectedItem;
                ListBox1.Items[i] = tempItem;
                // The selection follows the moved item, so repeated calls keep moving the same
                // entry upward.
                ListBox1.SelectedIndex = i - 1;
            }

        }
        /// <summary>
        /// Mirror of moveUpListBox: swaps the selected item with the one below it, and does nothing
        /// when the last item is selected.
        /// </summary>
        public static void moveDownListBox(ListBox ListBox1)//向下移动列表框项目
        {

            // With no selection SelectedIndex is -1, so nothing moves.
            if (ListBox1.SelectedIndex >= 0 && ListBox1.SelectedIndex < ListBox1.Items.Count-1)
            {
                int i = ListBox1.SelectedIndex;
                ComboBoxItem tempItem = (ComboBoxItem)ListBox1.Items[i+1];
                ListBox1.Items[i+1] = ListBox1.SelectedItem;
                ListBox1.Items[i] = tempItem;
                ListBox1.SelectedIndex = i+1;
            }


        }

        /// <summary>
        /// Compares each item's trimmed Text with val, which is not trimmed, and selects the first
        /// match. An item " A " matches val "A", but val " A" matches nothing. With no match
        /// SelectedIndex becomes -1, which clears any earlier selection.
        /// </summary>
        public static void SelItem(string val ,ComboBox com)//选中对应的item
        {
            int i = 0;
            int indval = -1;
            for (i = 0; i < com.Items.Count; i++)
            {
                ComboBoxItem ComItm = (ComboBoxItem)com.Items[i];
                if (ComItm.Text.Trim() == val)
                {
                    indval = i;
                    break;
                }
            }
            com.SelectedIndex = indval;
        }
        /// <summary>
        /// Matches on Value.ToString() exactly and selects the first hit; with no hit the box ends
        /// with no selection. The loop also runs when val is empty, so an item whose Value is "" is
        /// then selected.
        /// </summary>
        public static void SelectVal(string val, ComboBox com)//赋值combox的value
        {
            int i = 0;
            int indval = -1;
            if (val == "")
            {
                indval = -1;
            }
            for (i = 0; i < com.Items.Count; i++)
            {
                ComboBoxItem ComItm = (ComboBoxItem)com.Items[i];
                if (ComItm.Value.ToString() == val)
                {
                    indval = i;
                    break;
                }
            }
            com.SelectedIndex = indval;
        }
        //设置系统时间
        public static void SetSystemTime(string dtimstr)//set system time
        {
            //oDateTime 服务器当前时间+"^"+Week+"^"+oTime
            //20080615+"^"+Week+"^"+oTime;
            string str = dtimstr;
            // The input must have at least three '^' parts, "Y-M-D^W^h:m:s". The date is split on
            // '-' and the time on ':', and the middle part is the day-of-week number.
            string[] dateinfo = str.Split('^');
            string date = dateinfo[0];
            string[] datearr = date.Split('-');
            string[] timearr = dateinfo[2].Split(':');
            // Each part goes through Convert.ToUInt16. A non-numeric, negative or over-65535 part
            // throws, and a missing part throws IndexOutOfRangeException. Nothing is caught here,
            // so the exception reaches the caller before the clock is touched.
            SystemTime st = new SystemTime();
            st.wYear = Convert.ToUInt16(datearr[0]);
            st.wMonth = Convert.ToUInt16(datearr[1]);
            st.wDay = Convert.ToUInt16(datearr[2]);
            st.wDayOfWeek = Convert.ToUInt16(dateinfo[1]);
            st.wHour = Convert.ToUInt16(timearr[0]);
            st.wMinute = Convert.ToUInt16(timearr[1]);
            st.wSecond = Convert.ToUInt16(timearr[2]);
            // Milliseconds are always set to 10, whatever the server sent.
            st.wMilliseconds = Convert.ToUInt16(10);
            Win32.SetLocalTime(ref st);
        }

        /// <summary>
        /// Returns arr with the character at index replaced by replacement. An out-of-range index
        /// returns arr unchanged.
        /// </summary>
        public string replstr(string arr, int index, string replacement)
        {
            // The result is built by concatenation, so the replacement may have any length:
            // replstr("abc", 1, "XY") gives "aXYc".
            string rets = "";
            for (int i = 0; i < arr.Length; i++)
            {
                if (i == index)
                {
                    rets = rets + replacement;
                }
                else
                {
                    rets = rets + arr[i].ToString();
                }
            }
            return rets;
        }

        /// <summary>
        /// Returns true exactly when 0 &lt;= index &lt; arr.Count. It does this by scanning, so a
        /// negative or too large index gives false rather than throwing.
        /// </summary>
        public bool IfArlist(ArrayList arr, int index)
        {
            for (int i = 0; i < arr.Count; i++)
            {
                if (index == i)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same range test as IfArlist, against the length of the string: ifarrchar("abc", 2) is
        /// true and ifarrchar("abc", 3) is false.
        /// </summary>
        public bool ifarrchar(string arr, int index)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                if (i == index)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Same range test as IfArlist, against the array length. An empty array gives false for
        /// any index.
        /// </summary>
        public bool IfArray(string[] arr, int index)
        {
            for (int i = 0; i < arr.Length; i++)
            {
                if (index == i)
                {
                    return true;
                }
            }
            return false;
        }
				


		/// <summary>
		/// Walks forward in document order by recursion. A node with children steps to its first
		/// child. A leaf steps to its next sibling, or climbs to the nearest ancestor that has one.
		/// The walk ends when the climb passes the top of the tree and throws; that frame's catch
		/// returns its node, and every outer frame passes that node back unchanged. The result is
		/// the last leaf reached. A null argument also lands in the catch and gives null.
		/// </summary>
		public static XmlNode SelectedNodes(XmlNode attrColl)
		{
			try
			{
				if(attrColl.HasChildNodes)
				{ 
					// The descent always continues through FirstChild, so text and attribute-free
					// element nodes are visited alike.
					XmlNode childnodes=SelectedNodes(attrColl.FirstChild);
					return childnodes;
				}
				else
				{
					if(attrColl.NextSibling!=null)
					{
						attrColl=attrColl.NextSibling;
					}
					else
					{
						// The climb uses its own variable, so attrColl is still the last node when
						// it passes the root and throws.
						XmlNode upnod=attrColl;
						while((upnod=upnod.ParentNode).NextSibling==null);
						attrColl=upnod.NextSibling;
					}
				}
				// Each step adds one recursion level, so the stack depth grows with the number of
				// nodes walked.
				return SelectedNodes(attrColl);
			}
			catch
			{}
			return attrColl;
		}

        /// <summary>
        /// 日期校验
        /// </summary>
        /// <param name="TxtDat"></param>
        /// <returns></returns>
        public bool GetDate(System.Windows.Forms.TextBox TxtDat)
        {
            // Accepts shorthand for today. The text is lowercased and spaces are removed, so "T -
            // 5" becomes "t-5". A bare "t" becomes today, "t+N" or "t-N" becomes today plus N
            // days, and any other "t..." becomes today; the result is written back as unpadded
            // Y-M-D. Text not starting with "t" is only checked by IsDateTime and left as typed.
            // Empty text makes Substring throw, and the catch returns false.
            try
            {
                string day = "";
                bool ret = false;
                DateTime OpenDate = new DateTime();
                OpenDate = System.DateTime.Now;
                string date = TxtDat.Text.ToLower().Replace(" ", "");

                if (date.Substring(0, 1) == "t")//如果以t开头
                {
                    if (date.Length < 2)//text特殊值
                    {
                        TxtDat.Text = OpenDate.Year.ToString() + "-" + OpenDate.Month.ToString() + "-" + OpenDate.Day.ToString();
                        return true;
                    }
                    else if (date.Substring(1, 1) == "+" || date.Substring(1, 1) == "-")
                    {
                        day = date.Substring(1);

                        if (day != "")
                        {
                            // ToInt limits N to the Int16 range, so "t+40000" returns false. A
                            // lone "t+" also fails here, because "+" is not a number.
                            ret = ToInt(day);
                            if (ret == false)
                                return false;
                            OpenDate = OpenDate.Date;
                            OpenDate = OpenDate.AddDays(Convert.ToDouble(day));//t-5 5天前  t+5 

                            TxtDat.Text = OpenDate.Year.ToString() + "-" + OpenDate.Month.ToString() + "-" + OpenDate.Day.ToString();
                        }
                        else
                        {
                            TxtDat.Text = OpenDate.Year.ToString() + "-" + OpenDate.Month.ToString() + "-" + OpenDate.Day.ToString();
                        }
                    }
                    else
                    {
                        TxtDat.Text = OpenDate.Year.ToString() + "-" + OpenDate.Month.ToString() + "-" + OpenDate.Day.ToString();
                    }

                }
                else
                {
                    // Only validates the text; unlike the "t" forms, a valid date typed here is
                    // not reformatted.
                    ret = IsDateTime(date);
                    if (ret == false)
                        return false;

                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Empty string counts as valid. Whitespace-only text trims to "" and fails to parse, so it
        /// gives false, and a null argument fails at Trim and also gives false. Parsing follows the
        /// current culture.
        /// </summary>
        public static bool ToFloat(string InStr)
        {
            try
            {
                if (InStr == "")
                    return true;
                System.Convert.ToSingle(InStr.Trim());
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Valid means it fits in an Int16: "32767" passes, while "40000" and "12.5" give false.
        /// Empty string gives true.
        /// </summary>
        public bool ToInt(string InStr)
        {
            try
            {
                if (InStr == "")
                    return true;
                System.Convert.ToInt16(InStr.Trim());
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Eight-character text is read as yyyymmdd and rewritten as yyyy-mm-dd before it is
        /// checked; other text is parsed as typed. Any failure clears the box and returns false.
        /// For example, "abcdefgh" is first rewritten, then fails to parse, so the box ends up
        /// empty. Empty text throws at the first parse, so it also returns false.
        /// </summary>
        public static bool IFDateTime(System.Windows.Forms.TextBox txtdate)//检查日期是否正确
        {
            try
            {
                string year = "";
                string mon = "";
                string day = "";
                if (txtdate.Text.Length == 8)
                {
                    year = txtdate.Text.Substring(0, 4);
                    mon = txtdate.Text.Substring(4, 2);
                    day = txtdate.Text.Substring(6, 2);
                    txtdate.Text = year + "-" + mon + "-" + day;
                }
                else
                {
                    DateTime currDate = System.Convert.ToDateTime(txtdate.Text.Trim());
                }

                if (txtdate.Text == "")
                    return true;
                DateTime currDate1 = System.Convert.ToDateTime(txtdate.Text.Trim());
                return true;

            }
            catch
            {
                txtdate.Text = "";
                return false;
            }

        }

        /// <summary>
        /// Empty string returns true. Whitespace-only text trims to "" and fails, so it returns
        /// false. The parse follows the current culture's date formats.
        /// </summary>
        public bool IsDateTime(string strdt)//检查日期是否正确
        {
            try
            {
                if (strdt == "")
                    return true;
                DateTime currDate = System.Convert.ToDateTime(strdt.Trim());
                return true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Shows one modal message box with the OuterXml of each direct child, then returns the
        /// same result as SelectedNodes on this node.
        /// </summary>
        public static XmlNode SelectedChildNodes(XmlNode attrColl)
        {
            for (int i = 0; i < attrColl.ChildNodes.Count; i++)
            {
                MessageBox.Show(attrColl.ChildNodes[i].OuterXml);
            }
            return SelectedNodes(attrColl);		
        }

        /// <summary>
        /// Each header entry is "key^caption^...". The caption (part 1) becomes the string column's
        /// name, and part 4, when present and equal to "System.Boolean", sets a default of false.
        /// Entries with fewer than two parts throw IndexOutOfRangeException, and two entries with
        /// the same caption throw on Columns.Add; neither is caught.
        /// </summary>
        public DataTable GetTablenew(DataTable rettab, string[] headstr, string tabstr)
        {
            //rettab="aa^豆腐^bb^粉條(俗稱&quot;冬粉&quot;)^cc^可麗餅_"

            DataTable retdt = new DataTable(tabstr);
            string[] heardstr = headstr;//表头信息集
            for (int i = 0; i < heardstr.Length; i++)
            {
                if (heardstr[i] != null)
                {
                    string[] headstrarr = heardstr[i].Split('^');
                    if (headstrarr[0] != "")
                    {
                        DataColumn dtcol = new DataColumn();
                        dtcol.DataType = System.Type.GetType("System.String");
                        // The length check keeps entries with four or fewer parts from indexing
                        // past the end.
                        if ((headstrarr.Length > 4) && (headstrarr[4] == "System.Boolean"))
                        {
                            dtcol.DefaultValue = false;
                        }
                        dtcol.AllowDBNull = true;
                        dtcol.Caption = headstrarr[1];
                        dtcol.ColumnName = headstrarr[1];
                        retdt.Columns.Add(dtcol);
                    }
                }
            }
            // Values are stored by column name, so a skipped null or empty-key header entry does
            // not shift them.
            for (int j = 0; j < rettab.Rows.Count; j++)
            {
                DataRow drownew = retdt.NewRow();
                for (int m = 0; m < heardstr.Length; m++)
                {
                    if ((heardstr[m] != null) && (heardstr[m] != ""))
                    {
                        string[] headstrarr = heardstr[m].Split('^');
                        if (headstrarr[0] != "")
                        {
                            try
                            {
                                if (rettab.Rows[j][headstrarr[0]] == null)
                                {
                                    drownew[headstrarr[1]] = "";
                                }
                                else
                                {
                                    // When rettab has a column named by the key, its value is
                                    // copied over as an object. A missing column makes the indexer
                                    // throw ArgumentException, which leads to the fallback below.
                                    drownew[headstrarr[1]] = rettab.Rows[j][headstrarr[0]];
                                }
                            }
                            catch
                            {
                                try
                                {
                                    // Fallback: column 0 of the source row is read as
                                    // "key|text^key|text". The text of every pair whose key equals
                                    // the header key is written, so the last match wins. For
                                    // example, "a1|x^b2|y" with header "b2^Name" sets Name to "y".
                                    // With no match the cell keeps its default.
                                    if (rettab.Rows[j][0] != null)
                                    {
                                        string obdetstr = rettab.Rows[j][0].ToString();
                                        foreach (string obdet in obdetstr.Split('^'))
                                        {
                                            if (obdet != "")
                                            {
                                                string[] obdet1 = obdet.Split('|');
                                                string currobdet = obdet1[0];
                                                string currobdetext = "";
                                                if (obdet1.Length > 1)
                                                    currobdetext = obdet1[1];
                                                if (currobdet == headstrarr[0])
                                                {
                                                    drownew[headstrarr[1]] = currobdetext;
                                                }
                                            }
                                        }
                                    }
                                }
                                catch { drownew[headstrarr[1]] = ""; }
                            }
                        }
                    }
                }
                retdt.Rows.Add(drownew);
            }
            return retdt;
        }


        /// <summary>
        /// Output columns are named by the header keys (part 0). Every source row must have a
        /// column named "aa" holding "key|value^key|value". A missing "aa" column throws
        /// ArgumentException, which is not caught here.
        /// </summary>
        public DataTable GetTable4(DataTable rettab, string[] headstr, string tabstr)
        {
            DataTable retdt = new DataTable(tabstr);
            string[] heardstr = headstr;//表头信息集
            for (int i = 0; i < heardstr.Length; i++)
            {
                if (heardstr[i] != null)
                {
                    string[] headstrarr = heardstr[i].Split('^');
                    if (headstrarr[0] != "")
                    {
                        DataColumn dtcol = new DataColumn();
                        dtcol.DataType = System.Type.GetType("System.String");
                        dtcol.AllowDBNull = true;
                        dtcol.Caption = headstrarr[0];
                        dtcol.ColumnName = headstrarr[0];
                        retdt.Columns.Add(dtcol);
                    }
                }
            }
            for (int j = 0; j < rettab.Rows.Count; j++)
            {
                DataRow drownew = retdt.NewRow();
                string allstr = rettab.Rows[j]["aa"].ToString();
                string[] allstrarr = allstr.Split('^');
                Hashtable ht = new Hashtable();//有数据的列
                // Parts with no '|' are skipped, and a repeated key keeps its last value. For
                // example, "k1|A^k1|C^bad" stores k1 = "C".
                for (int k = 0; k < allstrarr.Length; k++)
                {
                    if (allstrarr[k] != "" && allstrarr[k].IndexOf("|") != -1)
                    {
                        string[] columnarr = allstrarr[k].Split('|');
                        // Only the first two '|' parts are used, so "k|v|w" stores "v".
                        ht[columnarr[0]] = columnarr[1];
                    }
                }
                for (int m = 0; m < heardstr.Length; m++)
                {
                    if ((heardstr[m] != null) && (heardstr[m] != ""))
                    {
                        string[] headstrarr = heardstr[m].Split('^');
                        if (headstrarr[0] != "")
                        {
                            // Header keys with no pair in this row get "". For example, with
                            // headers "k1" and "k3" and data "k1|A", the row is k1 = "A", k3 = "".
                            if (ht.Contains(headstrarr[0]))
                            {
                                drownew[headstrarr[0]] = ht[headstrarr[0]];
                            }
                            else
                            {
                                drownew[headstrarr[0]] = "";
                            }
                        }
                    }
                }
                retdt.Rows.Add(drownew);
            }
            return retdt;
        }

        /// <summary>
        /// Copies the source columns named by the header keys straight across under the same names.
        /// A key that is not a column of rettab throws ArgumentException out of this method, since
        /// there is no fallback here.
        /// </summary>
        public DataTable GetTable3(DataTable rettab, string[] headstr, string tabstr)
        {
            DataTable retdt = new DataTable(tabstr);
            string[] heardstr = headstr;//表头信息集
            for (int i = 0; i < heardstr.Length; i++)
            {
                if (heardstr[i] != null)
                {
                    string[] headstrarr = heardstr[i].Split('^');
                    if (headstrarr[0] != "")
                    {
                        DataColumn dtcol = new DataColumn();
                        dtcol.DataType = System.Type.GetType("System.String");
                        dtcol.AllowDBNull = true;
                        dtcol.Caption = headstrarr[0];
                        dtcol.ColumnName = headstrarr[0];
                        retdt.Columns.Add(dtcol);
                    }
                }
            }
            for (int j = 0; j < rettab.Rows.Count; j++)
            {
                DataRow drownew = retdt.NewRow();
                for (int m = 0; m < heardstr.Length; m++)
                {
                    if ((heardstr[m] != null) && (heardstr[m] != ""))
                    {
                        string[] headstrarr = heardstr[m].Split('^');
                        if (headstrarr[0] != "")
                        {
                            if (rettab.Rows[j][headstrarr[0]] == null)
                            {
                                drownew[headstrarr[0]] = "";
                            }
                            else
                            {
                                drownew[headstrarr[0]] = rettab.Rows[j][headstrarr[0]];
                            }
                        }
                    }
                }
                retdt.Rows.Add(drownew);
            }
            return retdt;
        }


        /// <summary>
        /// Writes the grid as CSV to a fixed file name in the temp folder, replacing the previous
        /// export, in the system default encoding. It then opens the file with its shell
        /// association. Any failure, such as the file being held open by another program, is shown
        /// in an error dialog owned by frm.
        /// </summary>
        public static void ExportCSV(SourceGrid.Grid grid1, Form frm)
        {
            try
            {
                string tempPath = Path.Combine(Path.GetTempPath(), "CsvFile.csv");
                using (StreamWriter stream = new StreamWriter(tempPath, false, Encoding.Default))
                {
                    SourceGrid.Exporter.CSV csvEx = new SourceGrid.Exporter.CSV();
                    csvEx.Export(grid1, stream);
                    stream.Close();
                }
                //Start Process
                DevAge.Shell.Utilities.OpenFile(tempPath);
            }
            catch (Exception ex)
            {
                ErrorDialog.Show(frm, ex, "CSV Export Error");
            }
        }

        /// <summary>
        /// Writes the whole grid as HTML to a fixed temp file and passes the temp folder to the
        /// exporter as its path argument. FileMode.Create truncates an earlier export. Failures are
        /// shown in a dialog owned by frm.
        /// </summary>
        public static void ExportHTML(SourceGrid.Grid grid1, Form frm)
        {
            try
            {
                {
                    //Open File
                    string tempPath = Path.Combine(Path.GetTempPath(), "tmpSourceGridExport.htm");
                    using (FileStream stream = new FileStream(tempPath, FileMode.Create, FileAccess.Write))
                    {
                        //Configure Export
                        SourceGrid.Exporter.HTML htmlExp = new SourceGrid.Exporter.HTML(SourceGrid.Exporter.ExportHTMLMode.All, Path.GetTempPath(), "", stream);

                        //Save
                        htmlExp.Export(grid1);
                        stream.Close();
                    }

                    //Start Process
                    DevAge.Shell.Utilities.OpenFile(tempPath);
                }
            }
            catch (Exception ex)
            {
                ErrorDialog.Show(frm, ex, "HTML Export Error");
            }
        }


 


        /// <summary>
        /// Renders the grid's complete range into a bitmap and saves it to a fixed temp path. The
        /// bitmap is disposed before the file is opened, and errors go to a dialog owned by frm.
        /// </summary>
        public static void ExportImage(SourceGrid.Grid grid1, Form frm)
        {
            try
            {
                string tempPath = Path.Combine(Path.GetTempPath(), "ImageFile.bmp");

                SourceGrid.Exporter.Image img = new SourceGrid.Exporter.Image();
                using (System.Drawing.Bitmap bmp = img.Export(grid1, grid1.CompleteRange))
                {
                    bmp.Save(tempPath);
                }

                //Start Process
                DevAge.Shell.Utilities.OpenFile(tempPath);
            }
            catch (Exception ex)
            {
                ErrorDialog.Show(frm, ex, "BITMAP Export Error");
            }
        }


        /// <summary>
        /// The header text "选择" gets a checkbox column; any other header gets a text column. In
        /// both cases des must match a column name of the bound table for the column to show data.
        /// </summary>
        public void tablColumn(DataGridTableStyle myGridStyle, string des, string deslb, int width)
        {
            if (deslb != "选择")
            {
                DataGridTextBoxColumn cboCol = new DataGridTextBoxColumn();
                cboCol.MappingName = des;
                cboCol.HeaderText = deslb;
                cboCol.Width = width;
                myGridStyle.GridColumnStyles.Add(cboCol);
            }
            else//checkbox
            {

                DataGridBoolColumn boolCol = new DataGridBoolColumn();
                boolCol.MappingName = des;
                boolCol.HeaderText = deslb;
                boolCol.Width = width;
                myGridStyle.GridColumnStyles.Add(boolCol);
            }


        }

        /// <summary>
        /// Each title is "mappingName^header^width", and the width must parse as an Int16. An entry
        /// with fewer than three parts throws IndexOutOfRangeException. The style applies only when
        /// maptablename equals the bound DataTable's TableName, such as the tabstr passed to the
        /// GetTable methods.
        /// </summary>
        public void intgrid(string[] Titles, string maptablename, DataGrid datagrd)//初始化数据
        {
            DataGridTableStyle myGridStyle = new DataGridTableStyle();
            myGridStyle.MappingName = maptablename ;
            for (int i = 0; i < Titles.Length; i++)
            {
                string[] orderstr;
                orderstr =  Titles[i].Split('^');
                tablColumn(myGridStyle, orderstr[0], orderstr[1],System.Convert.ToInt16(orderstr[2]));
            } 
            // Earlier styles are cleared first, so the grid keeps exactly one table style.
            datagrd.TableStyles.Clear();
            datagrd.TableStyles.Add(myGridStyle);
            // The style object is already in the collection, so setting its header color after Add
            // still takes effect.
            myGridStyle.HeaderBackColor = Color.FromArgb(202, 245, 255);

        }

        /// <summary>
        /// Clears the box, then adds one ComboBoxItem for each non-empty "value|text" record. For
        /// example, "1|A^2|B^" gives two items, and the trailing empty record is skipped. A record
        /// with no '|' throws IndexOutOfRangeException, leaving the items added before it in the
        /// box.
        /// </summary>
        public void combAdd(string ret, ComboBox dropl)
        {
            string[] coms;
            int i;
            string[] comstr;
            ComboBoxItem locItem;
            coms = ret.Split('^');
            i = 0;
            dropl.Items.Clear();
            for (i = 0; i < coms.Length; i++)
            {
                if (coms[i] != "")
                {
                    comstr = coms[i].Split('|');
                    locItem = new ComboBoxItem();
                    locItem.Value = comstr[0];
                    locItem.Text = comstr[1];
                    dropl.Items.Add(locItem);
                }
            }
        }
        /// <summary>
        /// Same parsing as combAdd, but fills a ListBox, which is cleared first.
        /// </summary>
        public void ListAdd(string ret, ListBox dropl)
        {
            string[] coms;
            int i;
            string[] comstr;
            ComboBoxItem locItem;
            coms = ret.Split('^');
            i = 0;
            dropl.Items.Clear();
            for (i = 0; i < coms.Length; i++)
            {
                if (coms[i] != "")
                {
                    comstr = coms[i].Split('|');
                    locItem = new ComboBoxItem();
                    locItem.Value = comstr[0];
                    locItem.Text = comstr[1];
                    dropl.Items.Add(locItem);
                }
            }
        }

        /// <summary>
        /// sel is a '^'-separated list of values to pre-check. For example, ret "1|A^2|B" with sel
        /// "2" adds A unchecked and B checked. An empty sel puts the key "" in the table, so only
        /// an item whose value is "" would be checked.
        /// </summary>
        public void ListCheckAdd(string ret, CheckedListBox dropl,string sel)//checkbox
        {
            string[] coms;
            int i;
            Hashtable ht;
            string[] selvalarr;
            int m;
            string[] comstr;
            ComboBoxItem locItem;
            bool will;
            coms = ret.Split('^');
            i = 0;
            ht = new Hashtable();
            selvalarr = sel.Split('^');
            for (m = 0; m < selvalarr.Length; m++)
            {
                ht[selvalarr[m]] = "";
            }
            dropl.Items.Clear();
            for (i = 0; i < coms.Length; i++)
            {
                if (coms[i] != "")
                {
                    comstr = coms[i].Split('|');
                    locItem = new ComboBoxItem();
                    locItem.Value = comstr[0];
                    locItem.Text = comstr[1];
                    will = false;
                    if (ht.Contains(comstr[0]))
                        will = true;
                    dropl.Items.Add(locItem, will);

                }
            }
        }



        /// <summary>
        /// Like ListCheckAdd, but keeps only items whose text contains loc.
        /// </summary>
        public void ListCheckAddloc(string ret, CheckedListBox dropl, string sel,string loc)//checkbox
        {
            string[] coms;
            int i;
            Hashtable ht;
            string[] selvalarr;
            int m;
            string[] comstr;
            ComboBoxItem locItem;
            bool will;
            coms = ret.Split('^');
            i = 0;
            ht = new Hashtable();
            selvalarr = sel.Split('^');
            dropl.Items.Clear();
            for (m = 0; m < selvalarr.Length; m++)
            {
                ht[selvalarr[m]] = "";
            }
            dropl.Items.Clear();
            for (i = 0; i < coms.Length; i++)
            {
                if (coms[i] != "")
                {
                    comstr = coms[i].Split('|');
                    // String.IndexOf(string) compares using the current culture, and an empty loc
                    // returns 0, so every item is kept.
                    if(comstr[1].IndexOf(loc)>-1)
                    {
                    locItem = new ComboBoxItem();
                    locItem.Value = comstr[0];
                    locItem.Text = comstr[1];
                    will = false;
                    if (ht.Contains(comstr[0]))
                        will = true;
                    dropl.Items.Add(locItem, will);
                    }
                }
            }
        }
        
 
       /// <summary>
       /// Appends without clearing, so calling it twice with the same string lists every item
       /// twice.
       /// </summary>
       public   void ListAddNo(string ret, ListBox dropl)
        {
            string[] coms;
            int i;
            string[] comstr;
            ComboBoxItem locItem;
            coms = ret.Split('^');
            i = 0;
            for (i = 0; i < coms.Length; i++)
            {
                if (coms[i] != "")
                {
                    comstr = coms[i].Split('|');
                    locItem = new ComboBoxItem();
                    locItem.Value = comstr[0];
                    locItem.Text = comstr[1];
                    dropl.Items.Add(locItem);
                }
            }
        }
 

        //取wcf数据
        public static void GetQuery(string clsname, string quname, string parm, DataGrid grid)
        {
        }
 
       

        //取候选值获取执行wcfquery
        public static void ExeQuery(string clsname, string quname, string[] parm)
        {
        }


        //取websourcegrid
        public static void GetQuerySrcGrid(string clsname, string quname, string parm, SourceGrid.DataGrid grid)
        {
        }


        /// <summary>
        /// 取cash数据
        /// </summary>
        /// <param name="clsname">类名称</param>
        /// <param name="mthname">方法名</param>
        /// <param name="arr">要传递的参数(已定义的4个^)</param>
        /// <returns>res</returns>
        public static string GetCacheData(string clsname, string mthname, object[] arr)
        {
            // Arguments are joined with '^' in their order; an empty one keeps its place.
            string clsMth ="";
            string parr ="";
            int i;
            // The call target is "clsname:mthname". For example, ("Cls", "Mth", {"1", "", "x"})
            // sends "Cls:Mth" with "1^^x". A null element throws at ToString, and an empty array
            // sends "".
            clsMth = clsname + ":" + mthname;
            for (i = 0; i < arr.Length; i++)
            {
                if (i == 0)
                {
                    parr = arr[0].ToString();
                }
                else
                {
                    parr = parr + "^" + arr[i].ToString();
                }

            }
            // '^' is passed along as the separator argument that matches how parr was joined.
            string ret =  DataComm.GetData(clsMth, parr, "^");
            
            return ret;
        }



        //激活视图开始
        public static bool setTop(frmMain frm, string strFormName)
        {
            // Compares each MDI child's Name, case-sensitively, and activates the first match. It
            // returns false when no open child has that name.
            for (int i = 0; i < frm.MdiChildren.Length; i++)
            {
                if (frm.MdiChildren[i].Name.Equals(strFormName))
                {
                    frm.MdiChildren[i].Activate();
                    return true;
                }
            }
            return false;
        }
        //闭开始
        public static void connect()
        {
         }

        /// <summary>
        /// 取下拉值
        /// </summary>
        /// <param name="drop"></param>
        /// <returns></returns>
        public string getselval(ComboBox drop)
        {
            // Returns "" when nothing is selected; otherwise the selected item must be a
            // ComboBoxItem, and its Value is returned as text.
            string ret = "";
            if (drop.SelectedIndex == -1)
                return ret;
            ComboBoxItem locItem = (ComboBoxItem)drop.SelectedItem;
            ret = locItem.Value.ToString();
            return ret;
        }

        /// <summary>
        /// Same as getselval, for a ListBox.
        /// </summary>
        public string getLisSelval(ListBox drop)
        {
            string ret = "";
            if (drop.SelectedIndex == -1)
                return ret;
            ComboBoxItem locItem = (ComboBoxItem)drop.SelectedItem;
            ret = locItem.Value.ToString();
            return ret;
        }


        /// <summary>
        /// Joins the values of all selected items, each followed by '|', for example "3|7|". The
        /// order follows the list, and with no selection the result is "".
        /// </summary>
        public static string getselitem(ListBox listCode)
        {
            int i = 0;
            string ret = "";
            for (i = 0; i < listCode.SelectedItems.Count; i++)
            {
                ComboBoxItem Itms = (ComboBoxItem)listCode.SelectedItems[i];
                ret = ret + Itms.Value + "|";
            }
            return ret;

        }
        
       /// <summary>
       /// Re-encodes the image as BMP whatever the source format was, then Base64-encodes the
       /// bytes. The using releases the source file before returning.
       /// </summary>
       public   string ImageToString(string imgpath)
       {
           MemoryStream stream = new MemoryStream();
           using (System.Drawing.Image img = System.Drawing.Image.FromFile(imgpath))
           {
               img.Save(stream, System.Drawing.Imaging.ImageFormat.Bmp);
           }
           byte[] bt = stream.ToArray();
           string strbase64 = Convert.ToBase64String(bt);
           return strbase64;          
       }
       /// <summary>
       /// Returns null for "" and throws FormatException for text that is not Base64. The
       /// MemoryStream is left open because Image.FromStream needs its stream for the life of the
       /// image.
       /// </summary>
       public   System.Drawing.Image StringToImage(string imgstr)
       {
           if (imgstr == "") return null;
           byte[] bt=Convert.FromBase64String (imgstr);
           MemoryStream stream=new MemoryStream (bt);
           System.Drawing.Image img = System.Drawing.Image.FromStream(stream);
           return img;
       }

        /// <summary>
        /// 窗体配色反射
        /// </summary>
        // <param name="frm">窗体名this/param>
        public static void formset(Form frm)
        {
            // This local shadows the static ObjTyp field, so the field is not changed.
            Type ObjTyp;//声明对象
            ObjTyp = frm.GetType();
            frm.FormBorderStyle = FormBorderStyle.Fixed3D;
            // Reflects over every instance and static field of the form's runtime type, public or
            // not, which includes the designer's control fields. Controls are then styled by the
            // short name of the field type.
            System.Reflection.FieldInfo[] fis = ObjTyp.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance);
            frm.BackColor = System.Drawing.Color.FromArgb(198, 223, 255);

           
            foreach (System.Reflection.FieldInfo fi in fis)
            {
                object o = fi.GetValue(frm);
                if (fi.FieldType.Name == "TextBox")
                {
                    System.Windows.Forms.TextBox textBox = (System.Windows.Forms.TextBox)o;
                    textBox.BorderStyle = BorderStyle.FixedSingle;
                }
                if (fi.FieldType.Name == "ComboBox")
                {
                    System.Windows.Forms.ComboBox comboBox = (System.Windows.Forms.ComboBox)o;
                    // A sorted ComboBox orders its items by display text, so indexes that SelItem
                    // or SelectVal set later follow that sorted order rather than the order items
                    // were added in.
                    comboBox.Sorted = true;

                }
                if (fi.FieldType.Name == "Button" ) 
                {
                    System.Windows.Forms.Button button = (System.Windows.Forms.Button)o;
                    button.FlatStyle = FlatStyle.Popup;
                    // Any button whose text is "关闭" is disabled.
                    if (button.Text == "关闭")
                    {
                        button.Enabled = false;

                    }
                }
                if (fi.FieldType.Name == "GroupBox")
                {
                    System.Windows.Forms.GroupBox groupBox = (System.Windows.Forms.GroupBox)o;
                    groupBox.BackColor = frm.BackColor;
                }
                // The namespace check limits this to the Crownwood tab control, so a WinForms
                // TabControl field is left alone.
                if (fi.FieldType.Name == "TabControl" && fi.FieldType.Namespace == "Crownwood.DotNetMagic.Controls")
                {
                    Crownwood.DotNetMagic.Controls.TabControl tabControl = (Crownwood.DotNetMagic.Controls.TabControl)o;
                    foreach (Crownwood.DotNetMagic.Controls.TabPage otb in tabControl.TabPages)
                    {
                        otb.BackColor = frm.BackColor;
                    }

                }

                // The namespace check excludes SourceGrid's DataGrid, which shares the short name
                // "DataGrid" and is used elsewhere in this class.
                if (fi.FieldType.Name == "DataGrid" && fi.FieldType.Namespace != "SourceGrid")
                {
                    System.Windows.Forms.DataGrid dataGrid = (System.Windows.Forms.DataGrid)o;
                    dataGrid.CaptionBackColor = frm.BackColor;
                    dataGrid.BorderStyle = BorderStyle.None;
                }
            }
        }

        /// <summary>
        /// 与resformDes公用
        /// </summary>
        /// <param name="frm"></param>
        public static void formset1(Form frm)
        {
            // Same styling as formset, except that a ComboBox named "cmbdep" keeps its own order.
            // Each field matches at most one type name, so the order of the checks does not change
            // the result.
            Type ObjTyp;//声明对象
            ObjTyp = frm.GetType();
            frm.FormBorderStyle = FormBorderStyle.Fixed3D;
            System.Reflection.FieldInfo[] fis = ObjTyp.GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Instance);
            frm.BackColor = System.Drawing.Color.FromArgb(198, 223, 255);
            foreach (System.Reflection.FieldInfo fi in fis)
            {
                object o = fi.GetValue(frm);
                if (fi.FieldType.Name == "TextBox")
                {
                    System.Windows.Forms.TextBox textBox = (System.Windows.Forms.TextBox)o;
                    textBox.BorderStyle = BorderStyle.FixedSingle;
                }
                if (fi.FieldType.Name == "ComboBox")
                {
                    System.Windows.Forms.ComboBox comboBox = (System.Windows.Forms.ComboBox)o;
                    if (comboBox.Name != "cmbdep")
                    {
                        comboBox.Sorted = true;
                    }

                }
                if (fi.FieldType.Name == "GroupBox")
                {
                    System.Windows.Forms.GroupBox groupBox = (System.Windows.Forms.GroupBox)o;
                    groupBox.BackColor = frm.BackColor;
                }
                if (fi.FieldType.Name == "Button")
                {
                    System.Windows.Forms.Button button = (System.Windows.Forms.Button)o;
                    button.FlatStyle = FlatStyle.Popup;
                    if (button.Text == "关闭")
                    {
                        button.Enabled = false;

                    }
                }
                if (fi.FieldType.Name == "TabControl" && fi.FieldType.Namespace == "Crownwood.DotNetMagic.Controls")
                {
                    Crownwood.DotNetMagic.Controls.TabControl tabControl = (Crownwood.DotNetMagic.Controls.TabControl)o;
                    foreach (Crownwood.DotNetMagic.Controls.TabPage otb in tabControl.TabPages)
                    {
                        otb.BackColor = frm.BackColor;
                    }

                }

                if (fi.FieldType.Name == "DataGrid" && fi.FieldType.Namespace != "SourceGrid")
                {
                    System.Windows.Forms.DataGrid dataGrid = (System.Windows.Forms.DataGrid)o;
                    dataGrid.CaptionBackColor = frm.BackColor;
                    dataGrid.BorderStyle = BorderStyle.None;
                }
            }
        }

        public static void setcontrolstat(string arr,string typname,object obj)//授权配置功能控件
        {
             
            // Records are separated by char code 1 and each has the form "controlName^typeName".
            // The last split part is never read, so arr is expected to end with the separator.
            string[] funstr=arr.Split(Convert.ToChar(1));
            string[] secst;
            string fname;
            string typ;
            if(arr=="")
                return;
            // obj is disabled when any record has the type typname and names obj. For example,
            // "btnSave^Button" followed by char 1 disables a Button named btnSave when typname is
            // "Button". Only Button, ComboBox and TextBox are handled, and a record with no '^'
            // throws IndexOutOfRangeException.
            for (int i = 0; i < funstr.Length-1; i++)
            {
                secst = funstr[i].Split('^');
                fname = secst[0];
                typ = secst[1];
                if(typ==typname)
                { 
                    if(typ=="Button")
                    {
                        System.Windows.Forms.Button button = (System.Windows.Forms.Button)obj;
                        if(button.Name==fname)
                            {
                                button.Enabled=false;
                            }
                        
                    }
                    if(typ=="ComboBox")
                    {
                        System.Windows.Forms.ComboBox comboBox = (System.Windows.Forms.ComboBox)obj;
                            if(comboBox.Name==fname)
                            {
                                comboBox.Enabled=false;
                            }
                        
                    }
                    if(typ=="TextBox")
                    {
                        System.Windows.Forms.TextBox textBox = (System.Windows.Forms.TextBox)obj;
                        if(textBox.Name==fname)
                            {
                                textBox.Enabled=false;
                            }
                        
                    }

                }

            }
		

        }

        /// <summary>
        /// "-1" means nothing to add. Tables are separated by '!', and '$' separates a table's
        /// header from its rows. The header is "name&amp;col&amp;col&amp;" and the rows are
        /// "f^f^&amp;f^f^&amp;". For example, "T&amp;c1&amp;Sel&amp;$a^√^&amp;b^x^&amp;" adds table
        /// T with rows (a, √) and (b, ""). A table part with no '$' throws
        /// IndexOutOfRangeException, and a name already in the DataSet throws on Tables.Add.
        /// </summary>
        public static void SplitStr(System.Data.DataSet myDataSet, string str)//split
        {
            if (str == "-1")
            {
                return;
            }
            int i, j,k;
            DataTable myTable;
            DataColumn myColumn;
            DataRow myRow;
            string splits = "^!$&";
            string[] strTemp = str.Split(splits[1]);
            string[] strarr;
            string[] astrarr;
            for (i = 0; i < strTemp.GetLength(0); i++)
            {
                string[] astrsplit;
                astrsplit = strTemp[i].Split(splits[2]);
                astrarr = astrsplit[0].Split(splits[3]);
                strarr = astrsplit[1].Split(splits[3]);
                myTable = new DataTable(astrarr[0]);
                // The loop starts at 1 because part 0 is the table name, and it stops before the
                // last part, which is the empty piece after the trailing '&'.
                for (j = 1; j < astrarr.GetLength(0) - 1; j++)
                {
                    myColumn = new DataColumn();
                    myColumn.DataType = System.Type.GetType("System.String");
                    myColumn.ColumnName = astrarr[j];
                    myColumn.AutoIncrement = false;
                    myColumn.Caption = astrarr[j];
                    myColumn.ReadOnly = false;
                    myColumn.Unique = false;
                    myTable.Columns.Add(myColumn);	
                }
                // The last row piece is the empty text after the trailing '&', so it is skipped;
                // each field list likewise drops its empty piece after the trailing '^'.
                for (j = 0; j < strarr.GetLength(0) - 1; j++)
                {
                    myRow = myTable.NewRow();
                    string[] fields = strarr[j].Split(splits[0]);
                    for (k = 0; k < fields.GetLength(0) - 1; k++)
                    {

                        // Field k belongs to column k+1 because astrarr[0] is the table name. In a
                        // column named "Sel", any value other than "√" is stored as "".
                        if (astrarr[k + 1] == "Sel")
                        {
                            if (fields[k] != "√")
                            {
                                myRow[astrarr[k + 1]] = "";
                            }
                            else
                            {
                                myRow[astrarr[k + 1]] = fields[k];
                            }
                        }
                        else
                        {
                            myRow[astrarr[k + 1]] = fields[k];
                        }
                    }
                    myTable.Rows.Add(myRow);
                }
                // The table is added only after all its rows are in place.
                myDataSet.Tables.Add(myTable);
            }
            return ;
        }
    }
}
