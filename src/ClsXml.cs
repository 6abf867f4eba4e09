using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace NurEmrMaintain
{
    class ClsXml
    {
        public static XmlNode CurrNod =null;
        public static int FocuStPos=0;
        public static int FocuLen = 0;
        public static int RefreshStPos = 0;
        public static int RefreshEnPos = 0;
        #region 获得花括号串
        /// <summary>
        /// 获取花括号串
        /// </summary>
        public static string GetComStr(XmlNode xnod)
        {
            string OutputStr = "";
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Attributes["Title"] != null)
                {
                    OutputStr = OutputStr + "{" + xn.Attributes["Title"].InnerText + "}";
                }
            }
            return OutputStr;
        }

        public static void AddItm(TextBox txt, XmlNode xnod, XmlDocument xdoc, TextBox textBox1)
        {
            if (xnod["Itms"] != null)
            {
                xnod.RemoveChild(xnod["Itms"]);
            }
            xnod.Attributes["Title"].InnerText = textBox1.Text;
            XmlNode xItms = xdoc.CreateElement("", "Itms", "");
            for (int i = 0; i < txt.Lines.GetLength(0); i++)
            {
                if (txt.Lines[i] != "")
                {
                    XmlNode xi = xdoc.CreateElement("", "Itm", "");
                    string txtItm = txt.Lines[i];
                    if (txtItm.Length == 1)
                    {
                        // Single-character items are padded with a space. Blank lines are skipped.
                        txtItm = txtItm + " ";
                    }
                    xi.InnerText = txtItm;
                    xItms.AppendChild(xi);
                }
            }
            xnod.AppendChild(xItms);
        }

        public static void AddItmPrn(string txtstr, XmlNode xnod, XmlDocument xdoc)
        {
            if (xnod["Itms"] != null)
            {
                xnod.RemoveChild(xnod["Itms"]);
            }
            XmlNode xItms = xdoc.CreateElement("", "Itms", "");
            // Items are separated by "^". Empty entries are dropped.
            string[] arrtxt = txtstr.Split('^');
            for (int i = 0; i < arrtxt.Length; i++)
            {
                if (arrtxt[i] != "")
                {
                    XmlNode xi = xdoc.CreateElement("", "Itm", "");
                    xi.InnerText = arrtxt[i];
                    xItms.AppendChild(xi);
                }
            }
            xnod.AppendChild(xItms);
        }
        #endregion
        public static void RemoveSel(XmlDocument xmdoc, int start, string selecttext)
        {
            string Str1 = "";
            int end = start + selecttext.Length;
            RefreshStPos = start;
            foreach (XmlNode xnod in xmdoc["Root"]["InstanceData"].ChildNodes)
            {
                if (xnod.Attributes["Title"] != null)
                {
                    if (xnod.Attributes["Value"] != null)
                    {
                        Str1 += xnod.Attributes["Value"].InnerText;
                        // Value text and {Title} placeholders count as one unit: the node is
                        // marked only when its last character lands inside (start, end]. Example:
                        // start 3, selection length 4, end 7; a node ending at offset 5 is marked,
                        // one ending at 8 is not.
                        if (Str1.Length > start && Str1.Length <= end)
                        {
                            XmlAttribute kk = xmdoc.CreateAttribute("Rem");
                            kk.Value = "Y";
                            xnod.Attributes.Append(kk);
                        }                        
                    }
                    else
                    {
                        Str1 = Str1 + "{" + xnod.Attributes["Title"].InnerText + "}";
                        if (Str1.Length > start && Str1.Length <= end)
                        {
                            XmlAttribute kk = xmdoc.CreateAttribute("Rem");
                            kk.Value = "Y";
                            xnod.Attributes.Append(kk);
                        }
                    }
                }
                else
                {
                    // Free text stores line breaks as the literal token "&KeyEnter;". It is
                    // swapped for "\n" before measuring, so each break counts as one character, as
                    // in the editor.
                    string nodstr = xnod.InnerText.Replace("&KeyEnter;", "\n");
                    Str1 = Str1 + nodstr  ;
                    int curlen = nodstr.Length ;
                    int nowlen = Str1.Length ;
                    // The selection lies wholly inside this free text, so the middle is cut out in
                    // place. Example: the node covers offsets 10..20 (curlen 10), start 12, end
                    // 15; a2 is 2 and a1 is 5, keeping "xx" plus the last 5 characters.
                    if (nowlen - curlen < start && nowlen > end )
                    {
                        int a2 = start - (nowlen - curlen) ;
                        int a1 = nowlen - end ;
                        string s2 = nodstr.Substring(0, a2);
                        string s1 = nodstr.Substring(curlen - a1);
                        nodstr = s2 + s1;
                        xnod.InnerText = nodstr.Replace("\n", "&KeyEnter;");

                    }
                    else
                    {
                        // The selection ends inside this node but began in an earlier one. "0^n"
                        // tells DelItmXml to drop the first n characters.
                        if (Str1.Length > end  && nowlen - curlen < end )
                        {
                            int a3 = nowlen - end ;
                            int ee = curlen - a3;
                            XmlAttribute kk = xmdoc.CreateAttribute("Rem");
                            kk.Value = "0^" + ee.ToString();
                            xnod.Attributes.Append(kk);
                        }
                        if (Str1.Length > start && Str1.Length <= end)
                        {
                            // The selection starts inside this node and runs to or past its end.
                            // "k^m" keeps the first k characters; m characters are cut.
                            if (nowlen - curlen < start )
                            {
                                int a3 = nowlen - start ;
                                int ee = curlen - a3;
                                XmlAttribute kk = xmdoc.CreateAttribute("Rem");
                                kk.Value = ee.ToString() + "^" + a3.ToString();
                                xnod.Attributes.Append(kk);
 
                            }
                            else
                            {
                                XmlAttribute kk = xmdoc.CreateAttribute("Rem");
                                kk.Value = "Y";
                                xnod.Attributes.Append(kk);
                            }
                        }
                     }
                } 
            }
           // Nodes are only tagged with "Rem" during the walk. All removal happens afterwards in
           // DelItmXml, so the sibling list is not changed while it is being enumerated.
           DelItmXml(xmdoc);
        }
        /// <summary>
        /// 在xml中删除
        /// </summary>
        public static void DelItmXml(XmlDocument xmdoc)
        {
            // A fully marked node is removed and the scan restarts from the top, because removing
            // a child ends the enumeration that is in progress. Partial marks are handled in
            // place.
            foreach (XmlNode xnod in xmdoc["Root"]["InstanceData"].ChildNodes)
            {
                if (xnod.Attributes["Rem"] != null)
                {
                    if (xnod.Attributes["Rem"].Value=="Y")
                    {
                        xmdoc["Root"]["InstanceData"].RemoveChild(xnod);
                        DelItmXml(xmdoc);
                    }
                    else
                    {
                        string remvalue = xnod.Attributes["Rem"].Value;
                        string[] rem0;
                        rem0 = remvalue.Split('^');

                        // The "Rem" value always has two parts separated by "^". Convert.ToInt16
                        // throws once a count goes past 32767.
                        int ln1 = Convert.ToInt16(rem0[0]);
                        int ln2 = Convert.ToInt16(rem0[1]);
                        string nodstr = xnod.InnerText.Replace("&KeyEnter;", "\n");
                        string pp1; string pp2;
                        // A first part of 0 means "drop the head": only the text after ln2 is
                        // kept. Any other value means "keep the head": the first ln1 characters
                        // stay.
                        if (ln1 == 0)
                        {
                            pp1 = nodstr.Substring(ln1, ln2);
                            pp2 = nodstr.Substring(ln2);
                            xnod.InnerText = pp2.Replace("\n", "&KeyEnter;");
                            
                        }
                        else
                        {
                            pp1 = nodstr.Substring(0, ln1);
                            pp2 = nodstr.Substring(ln1);
                            xnod.InnerText = pp1.Replace("\n", "&KeyEnter;");
                        }               
                        // The mark is removed, so a later RemoveSel pass does not act on this node
                        // again.
                        xnod.Attributes.Remove(xnod.Attributes["Rem"]);
                    }
                }

            }
        }
        /// <summary>
        /// Returns the editor offset at which the empty field with the title nodname starts, that
        /// is, the text length before its "{". If no such empty field exists, or the field already
        /// has a Value, it returns 0.
        /// </summary>
        public static int GetStrLen(XmlDocument xmdoc,int start, string nodname)
        {
            string Str1 = "";
            int retint = 0;
            foreach (XmlNode xnod in xmdoc["Root"]["InstanceData"].ChildNodes)
            {
                if (xnod.Attributes["Title"] != null)
                {
                    if (xnod.Attributes["Value"] != null)
                    {
                        Str1 += xnod.Attributes["Value"].InnerText;
                    }
                    else
                    {
                        if (xnod.Attributes["Title"].InnerText == nodname)
                        {
                            retint = Str1.Length;
                            break;
                        }
                        else
                        {
                            Str1 = Str1 + "{" + xnod.Attributes["Title"].InnerText + "}";                        
                        }
                    }
                }
                else
                {
                    string nodstr = xnod.InnerText.Replace("&KeyEnter;", "\n");
                    Str1 = Str1 + nodstr;
                } 
            }
            return retint;
        }

        /// <summary>
        /// Merges one editor change into InstanceData. start is the caret offset in the rendered
        /// text. PrePos..AfterPos is the range of newly typed text in richTextBox1. changetyp
        /// selects the case: "drag" inserts a clone of currnod, "keydown"/"keydownBack" add typed
        /// text, "KeyEnter" adds a line break, and "Value" edits a field value. Each branch returns
        /// after its first edit.
        /// </summary>
        public static void SaveXml(XmlDocument xmdoc, int start, string changetyp, RichTextBox richTextBox1
            , XmlNode currnod, int PrePos, int AfterPos)
        {
            #region 生成模型
            if (xmdoc["Root"] == null)
            {
                XmlNode xsub = xmdoc.CreateElement("", "Root", "");
                xmdoc.AppendChild(xsub);
            }

            if (xmdoc["Root"]["InstanceData"] == null)
            {
                XmlNode xsub = xmdoc.CreateElement("", "InstanceData", "");
                xmdoc["Root"].AppendChild(xsub);
            }
            #endregion
            string Str1 = "";
            #region xml 中无内容
            // With an empty document, the whole editor text becomes the single free-text node.
            if (xmdoc["Root"]["InstanceData"].ChildNodes.Count == 0)
            {
                if (changetyp == "drag")
                {
                    xmdoc["Root"]["InstanceData"].AppendChild(currnod.Clone());
                    return;
                }
                if (changetyp == "keydown" || changetyp == "keydownBack")
                {
                    XmlNode xfree = xmdoc.CreateElement("", "FreeText", "");
                    xfree.InnerText = richTextBox1.Text;
                    xmdoc["Root"]["InstanceData"].AppendChild(xfree);
                    return;
                }
            }
            #endregion
            #region 插入结点开始处
            // At offset 0, new content has to go before the first node. Typed text only gets a new
            // FreeText node when the first node is a field; otherwise the loop below extends the
            // existing free text.
            if (xmdoc["Root"]["InstanceData"].ChildNodes.Count != 0 && start == 0)
            {
                if (changetyp == "drag")
                {
                    XmlNode xfree = xmdoc["Root"]["InstanceData"].ChildNodes[0];
                    xmdoc["Root"]["InstanceData"].InsertBefore(currnod.Clone(), xfree);
                    return;
                }
                if (changetyp == "keydown" || changetyp == "keydownBack")
                {
                    XmlNode xfree = xmdoc["Root"]["InstanceData"].ChildNodes[0];
                    if (xfree.Name != "FreeText")
                    {

                        XmlNode xxfree = xmdoc.CreateElement("", "FreeText", "");
                        xxfree.InnerText = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                        xmdoc["Root"]["InstanceData"].InsertBefore(xxfree, xfree);
                        return;
                    }
                }

            }
            #endregion
            foreach (XmlNode xnod in xmdoc["Root"]["InstanceData"].ChildNodes)
            {
                #region 有属性的xml结点
                if (xnod.Attributes["Title"] != null)
                {
                    if (xnod.Attributes["Value"] != null)
                    {
                        Str1 += xnod.Attributes["Value"].InnerText;
                        if (changetyp == "drag" && Str1.Length == start)
                        {
                            xmdoc["Root"]["InstanceData"].InsertAfter(currnod.Clone(), xnod);
                            return;
                        }
                        if (changetyp == "Value")
                        {
                            // Splices the typed text into the filled value at the caret. c is the
                            // number of value characters after the caret. Example: Str1 length 12,
                            // start 10, value "abcde"; c is 2 and d is 3, giving "abc" + new +
                            // "de". The field is the one GetString finds at the caret: one that
                            // ends there only when its name contains none of M, O, D.
                            if (Str1.Length > start || (Str1.Length == start && xnod.Name.IndexOf("M") == -1 && xnod.Name.IndexOf("O") == -1 && xnod.Name.IndexOf("D") == -1))
                            {
                                string newstr = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                                string g = xnod.Attributes["Value"].Value;
                                int c = Str1.Length - start;
                                int d = g.Length - c;
                                string s1 = g.Substring(0, d);
                                string s2 = g.Substring(d, c);
                                s1 = s1.Insert(s1.Length, newstr);
                                g = s1 + s2;
                                xnod.Attributes["Value"].Value = g;
                                return;
                            }
                        }
                        // Typing right after a filled field whose element name contains M, O or D
                        // goes into a new FreeText node after it, not into the field's value.
                        if (changetyp == "keydown" && (Str1.Length == start
                            && (xnod.Name.IndexOf("M") != -1 || xnod.Name.IndexOf("O") != -1 || xnod.Name.IndexOf("D") != -1)))
                        {
                            string newstr1 = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                            XmlNode xxfree = xmdoc.CreateElement("", "FreeText", "");
                            xxfree.InnerText = newstr1;
                            xmdoc["Root"]["InstanceData"].InsertAfter(xxfree, xnod);
                            return;
                        }
                     }
                    else
                    {
                        Str1 = Str1 + "{" + xnod.Attributes["Title"].InnerText + "}";
                        if (changetyp == "keydown" && Str1.Length == start)
                        {
                            string newstr1 = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                            XmlNode xxfree = xmdoc.CreateElement("", "FreeText", "");
                            xxfree.InnerText = newstr1;
                            xmdoc["Root"]["InstanceData"].InsertAfter(xxfree, xnod);
                            return;
                        }
                        if (changetyp == "drag" && Str1.Length == start)
                        {
                            xmdoc["Root"]["InstanceData"].InsertAfter(currnod.Clone(),xnod);
                            return;
                        }
                    }
                }
        #endregion
                else
                {
                    // The running length uses "\n" per break, matching the editor. The stored text
                    // is converted back to "&KeyEnter;" before it is written.
                    string nodstr = xnod.InnerText.Replace("&KeyEnter;", "\n");
                    Str1 = Str1 + nodstr;
                    if (changetyp == "KeyEnter")
                    {
                        if (Str1.Length >= start)
                        {
                            string ss = "&KeyEnter;";
                            int c = Str1.Length - start;
                            int d = nodstr.Length - c;
                            string s1 = nodstr.Substring(0, d);
                            string s2 = nodstr.Substring(d, c);
                            s1 = s1.Insert(s1.Length, ss);
                            nodstr = s1 + s2;
                            xnod.InnerText = nodstr.Replace("\n", "&KeyEnter;");
                            return;
                        }
                    }
                    if (changetyp == "keydown")
                    {
                        if (Str1.Length >= start)
                        {
                            string newstr1 = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                            int c = Str1.Length - start;
                            int d = nodstr.Length - c;
                            string s1 = nodstr.Substring(0, d);
                            string s2 = nodstr.Substring(d, c);
                            s1 = s1.Insert(s1.Length, newstr1);
                            nodstr = s1 + s2;
                            xnod.InnerText = nodstr.Replace("\n", "&KeyEnter;");
                            return;
                        }
                    }
                    if (changetyp == "drag")
                    {
                        if (Str1.Length == start)
                        {
                            xmdoc["Root"]["InstanceData"].InsertAfter(currnod.Clone(), xnod);
                            return;

                        }
                        // A drop inside free text splits the node: head, dropped field, tail. The
                        // original node is removed last, and only after the three new nodes are
                        // linked after it.
                        if (Str1.Length > start)
                        {
                            int curlen = nodstr.Length;
                            // a1 is the caret offset inside this node. Example: the node covers
                            // 5..12 and start is 8, so a1 is 3.
                            int a1 = start - (Str1.Length - curlen);
                            string s1 = nodstr.Substring(0, a1);
                            string s2 = nodstr.Substring(a1, nodstr.Length - a1);

                            XmlNode xfree1 = xmdoc.CreateElement("", "FreeText", "");
                            xfree1.InnerText = s1.Replace("\n", "&KeyEnter;");
                            xmdoc["Root"]["InstanceData"].InsertAfter(xfree1, xnod);

                            XmlNode currnod1 = currnod.Clone();
                            xmdoc["Root"]["InstanceData"].InsertAfter(currnod1, xfree1);

                            XmlNode xfree2 = xmdoc.CreateElement("", "FreeText", "");
                            xfree2.InnerText = s2.Replace("\n", "&KeyEnter;");
                            xmdoc["Root"]["InstanceData"].InsertAfter(xfree2, currnod1);

                            xmdoc["Root"]["InstanceData"].RemoveChild(xnod);
                            return;
                        }

                    }
                }
            }
        }

       /// <summary>
       /// Finds the field under the caret and sets CurrNod to it. It returns its Title, or "" when
       /// the caret is in free text, at offset 0, or just past an empty placeholder. A filled field
       /// exactly at the caret counts only when its name contains none of M, O, D.
       /// </summary>
       public static string GetString(XmlNode xnod, int start)
        {
            string OutputStr = "";
            if (start == 0) return "";
            string Str1 = "";
            CurrNod = null;
            foreach (XmlNode xn in xnod.ChildNodes)
            {

                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        Str1 += xn.Attributes["Value"].InnerText;
                        if (Str1.Length > start)
                        {
                            CurrNod = xn; return xn.Attributes["Title"].InnerText;
                        }
                        else
                        {
                            if (Str1.Length == start && (xn.Name.IndexOf("M") == -1 && xn.Name.IndexOf("O") == -1 && xn.Name.IndexOf("D") == -1))
                            {
                                CurrNod = xn; return xn.Attributes["Title"].InnerText; 
                            }
                        }
                    }
                    else
                    {
                        Str1 = Str1 + "{" + xn.Attributes["Title"].InnerText + "}";
                        if (Str1.Length > start)
                        {
                            CurrNod = xn; return xn.Attributes["Title"].InnerText;
                        }
                        else
                        {
                            if (Str1.Length == start)
                            {
                               return "";
                            }
                        }
                    }
                }
                else
                {
                    Str1 += xn.InnerText.Replace("&KeyEnter;", "\n");
                    if (Str1.Length == start) { return ""; }
                    if (Str1.Length > start) { return ""; }
                }
            }
            return OutputStr;
        }
       /// <summary>
       /// Like GetString, but it returns the field's displayed text: its value, or its "{Title}"
       /// placeholder.
       /// </summary>
       public static string getItmString(XmlNode xnod, int start)
       {
            string OutputStr = "";
            if (start == 0) return "";
            string Str1 = "";
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        Str1 += xn.Attributes["Value"].InnerText;
                        if (Str1.Length >= start) { return xn.Attributes["Value"].InnerText; }
                    }
                    else
                    {
                        Str1 = Str1 + "{" + xn.Attributes["Title"].InnerText + "}";
                        if (Str1.Length > start) { return "{" + xn.Attributes["Title"].InnerText + "}"; }
                        else
                        {
                            if (Str1.Length == start) { return ""; }
                        }
                    }
                }
                else
                {
                    Str1 += xn.InnerText.Replace("&KeyEnter;", "\n");
                    if (Str1.Length == start) { return ""; }
                    if (Str1.Length > start) { return ""; }
                }
            }
            return OutputStr;
        }

        public static XmlNode findItmNode(string nodname, XmlNode xnod)
        {
            XmlNode retnod = null;
           
            if (xnod==null) return retnod;
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Attributes["Title"] != null && xn.Attributes["Title"].InnerText==nodname)
                {
                    return xn;
                }
            }
            return retnod;
        }

        public static void SetNodValue(XmlDocument xmdoc, XmlNode currnod, string ItmSel)
        {
            if (currnod.Attributes["Value"] == null)
            {
                XmlAttribute attvalue = xmdoc.CreateAttribute("Value");
                attvalue.Value = ItmSel;
                currnod.Attributes.Append(attvalue);
            }
            else
            {
                currnod.Attributes["Value"].Value = ItmSel;
            }
           
        }

        /// <summary>
        /// Rebuilds the editor text from InstanceData. If currnod names an empty field, the caret
        /// goes just after its placeholder; otherwise it goes to start.
        /// </summary>
        public static void GetXmlTxt(XmlDocument xmdoc, XmlNode currnod, int start, System.Windows.Forms.RichTextBox richTextBox1)
        {
            string outstr = "";
            foreach (XmlNode xnod in xmdoc["Root"]["InstanceData"].ChildNodes)
            {
                if (xnod.Attributes["Title"] != null)
                {
                    if (xnod.Attributes["Value"] != null)
                    {
                        outstr += xnod.Attributes["Value"].InnerText;
                    }
                    else
                    {
                        outstr = outstr + "{" + xnod.Attributes["Title"].InnerText + "}";
                        if (currnod != null && currnod.Name != "FreeText" && xnod.Attributes["Title"].InnerText == currnod.Attributes["Title"].InnerText)
                        {
                            start = outstr.Length;
                        }
                    }
                }
                else
                {
                    outstr += xnod.InnerText.Replace("&KeyEnter;", "\n");
                }
            }
            richTextBox1.Text = outstr;
            richTextBox1.SelectionStart = start;
        }

        /// <summary>
        /// Counts the characters back from startindex to the nearest "{" or "}", including that
        /// brace. If none is found, it returns the distance to the text start. It returns 0 when
        /// startindex is at or past the end.
        /// </summary>
        public static int GetStIndex(int startindex,RichTextBox richTextBox1)
        {
            string sttxt="" ;
            int len=0;
            if (startindex >= richTextBox1.Text.Length)
            {
                return len;
            }
            for (int i = startindex-1; i >= 0; i--)
            {
                sttxt =richTextBox1.Text.Substring(i, 1);
                len++;
                if (sttxt == "{")
                {
                    return len;
                }
                if (sttxt == "}")
                {
                    return len;
                }

            }
            return len;
        }

        /// <summary>
        /// Searches the tree depth-first by Title and returns the element name of the first match.
        /// A subtree is only searched when its parent has a Title.
        /// </summary>
        public static string findType(string nodname, XmlNode xnod)
        {
            if (xnod == null) return "";
            string outstr = "";
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Title"].InnerText == nodname)
                    {
                        return xn.Name;
                    }
                    else
                    {
                        if (xn.ChildNodes.Count != 0) outstr = findType(nodname, xn);
                        if (outstr != "") return outstr;
                    }
                }

            }
            return outstr;
        }

        /// <summary>
        /// Like GetString, but for an empty field after the caret CurrNod is set to the node before
        /// it, or null if there is none.
        /// </summary>
        public static string getPreviousNod(XmlDocument xmdoc, int start)
        {
            CurrNod = null;
            if (start == 0) return "";
            string OutputStr = "";
            foreach (XmlNode xn in xmdoc["Root"]["InstanceData"].ChildNodes)
            {

                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        OutputStr += xn.Attributes["Value"].InnerText;
                        if (OutputStr.Length >= start) { return xn.Attributes["Title"].InnerText; }
                    }
                    else
                    {
                        OutputStr = OutputStr + "{" + xn.Attributes["Title"].InnerText + "}";
                        if (OutputStr.Length > start)
                        {
                            if (xn.PreviousSibling != null)
                            {
                                CurrNod = xn.PreviousSibling;
                            }
                            else
                            {
                                CurrNod = null;
                            }
                            return xn.Attributes["Title"].InnerText;
                        }
                        else
                        {
                            if (OutputStr.Length == start) { return ""; }
                        }
                    }
                }
                else
                {
                    OutputStr += xn.InnerText.Replace("&KeyEnter;", "\n");
                    if (OutputStr.Length == start) { return ""; }
                    if (OutputStr.Length > start) { return ""; }
                }
            }
            return "";
        }

        /// <summary>
        /// Makes sure Root, MetaData and InstanceData exist, then adds a field definition under
        /// MetaData. An empty name only sets up the structure.
        /// </summary>
        public static void AddItmNod(XmlDocument xmdoc, string name, string text)
        {
            if (xmdoc["Root"] == null)
            {
                XmlNode xsub = xmdoc.CreateElement("", "Root", "");
                xmdoc.AppendChild(xsub);
            }

            if (xmdoc["Root"]["MetaData"] == null)
            {
                XmlNode xsub = xmdoc.CreateElement("", "MetaData", "");
                xmdoc["Root"].AppendChild(xsub);
            }

            if (xmdoc["Root"]["InstanceData"] == null)
            {
                XmlNode xsub = xmdoc.CreateElement("", "InstanceData", "");
                xmdoc["Root"].AppendChild(xsub);
            }
            if (name == "")
            {
                return;
            }
            XmlNode xnod = xmdoc.CreateElement("", name, "");
            XmlAttribute attname = xmdoc.CreateAttribute("Title");
            attname.Value = text;

            xnod.Attributes.Append(attname);

            // Element names starting with D get DateFlag and TimeFlag set to "Y".
            if (name.Substring(0, 1) == "D")
            {
                if (xnod.Attributes["DateFlag"] == null)
                {
                    XmlAttribute newmatt = xmdoc.CreateAttribute("DateFlag");
                    newmatt.Value = "Y";

                    xnod.Attributes.Append(newmatt);
                }

                if (xnod.Attributes["TimeFlag"] == null)
                {
                    XmlAttribute newmatt = xmdoc.CreateAttribute("TimeFlag");
                    newmatt.Value = "Y";

                    xnod.Attributes.Append(newmatt);
                }

            }

            xmdoc["Root"]["MetaData"].AppendChild(xnod);
        }

        public static void AddNod(XmlDocument xmdoc, XmlNode xmlnod, string name, string text)
        {
            XmlNode xnod = xmdoc.CreateElement("", name, "");
            XmlAttribute attname = xmdoc.CreateAttribute("Title");
            attname.Value = text;

            xnod.Attributes.Append(attname);

            if (name.Substring(0, 1) == "D")
            {
                if (xnod.Attributes["DateFlag"] == null)
                {
                    XmlAttribute newmatt = xmdoc.CreateAttribute("DateFlag");
                    newmatt.Value = "Y";

                    xnod.Attributes.Append(newmatt);
                }

                if (xnod.Attributes["TimeFlag"] == null)
                {
                    XmlAttribute newmatt = xmdoc.CreateAttribute("TimeFlag");
                    newmatt.Value = "Y";

                    xnod.Attributes.Append(newmatt);
                }

            }

            xmlnod.AppendChild(xnod);
        }

        /// <summary>
        /// Searches the tree depth-first by element name; the first match wins.
        /// </summary>
        public static XmlNode GetNode(string nodname, XmlNode xnod)
        {
            XmlNode retnode = null;
            if (xnod==null) return retnode;
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Name == nodname)
                {
                    retnode = xn;
                    break;
                }
                    else
                {
                    if (xn.ChildNodes.Count != 0) retnode = GetNode(nodname, xn);
                    if (retnode != null) break;
                }
            }
            return retnode;
        }

        /// <summary>
        /// Recurses only into children whose names start with G or T. The first match wins.
        /// </summary>
        public static XmlNode findNode(string nodname, XmlNode xnod)
        {
            XmlNode retnode = null;
            if (xnod == null) return retnode;
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (retnode != null) { return retnode; }
                if (xn.Name == nodname)
                {
                    retnode = xn;
                    return retnode;
                }
                else
                {
                    if (xn.ChildNodes.Count != 0)
                    {
                        if (xn.Name.Substring(0, 1) == "G" || xn.Name.Substring(0, 1) == "T")
                        { retnode = findNode(nodname, xn); }
                    }
                }
            }
            return retnode;
        }

        public static XmlNode findNode2(string nodname, XmlNode xnod)
        {
            XmlNode retnode=null;
            if (xnod==null) return retnode;
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (retnode != null) { return retnode; }
                if (xn.Name == nodname)
                {
                    retnode=xn;
                    return retnode;
                }
                else
                {
                    // Below the top level, this search follows findNode's G/T rule.
                    if (xn.ChildNodes.Count != 0) retnode = findNode(nodname, xn);
                }
            }
            return retnode;
        }

       public static void SetItmStr(TextBox txt, XmlNode xnod)
        {
            int i = 0;
            if (xnod == null)
            {
                return;
            }
           
            string[] strs = new string[xnod.ChildNodes.Count];
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                strs[i]=xn.InnerText; 
                i++;
            }
            txt.Lines = strs;
        }

       /// <summary>
       /// Deletes one character before the caret (Backspace) from a field value or from free text,
       /// or removes the empty field nodname when typ is "nod". A node left empty is removed.
       /// </summary>
       public static void RemoveItmXml(XmlNode xmnod, int start, string nodname, string typ, RichTextBox richTextBox1)
       {
           string Str1 = "";
           foreach (XmlNode xnod in xmnod.ChildNodes)
           {
               if (xnod.Attributes["Title"] != null)
               {
                   if (xnod.Attributes["Value"] != null)
                   {
                       Str1 += xnod.Attributes["Value"].InnerText;
                       if (typ == "Value")
                       {
                           // Only a field whose value lies before the caret loses a character.
                           if (Str1.Length >= start && Str1.Length - xnod.Attributes["Value"].InnerText.Length < start)
                           {
                               string g = xnod.Attributes["Value"].InnerText;
                               int c = Str1.Length - start;
                               int d = g.Length - c;
                               string s1 = g.Substring(0, d);
                               // Removes the last character of the head, which is the character
                               // just before the caret.
                               s1 = s1.Remove(d - 1);
                               string s2 = g.Substring(d, c);
                               xnod.Attributes["Value"].InnerText = s1 + s2;
                               if (xnod.Attributes["Value"].InnerText == "")
                               {
                                   xmnod.RemoveChild(xnod);
                               }
                               return;
                           }
                       }
                   }
                   else
                   {
                       if (typ == "nod")
                       {
                           if (xnod.Name == nodname)
                           {
                               xmnod.RemoveChild(xnod);
                               return;
                           }
                       }
                       Str1 = Str1 + "{" + xnod.Attributes["Title"].InnerText + "}";
                   }
               }
               else
               {
                   string nodstr = xnod.InnerText.Replace("&KeyEnter;", "\n");
                   Str1 += nodstr;
                   if (typ == "free")
                   {
                       if (Str1.Length >= start && Str1.Length - nodstr.Length < start)
                       {
                           string e = richTextBox1.Text.Substring(start - 1, 1);
                           string g = nodstr;
                           int c = Str1.Length - start;
                           int d = nodstr.Length - c;
                           string s1 = g.Substring(0, d);
                           s1 = s1.Remove(d - 1);
                           string s2 = g.Substring(d, c);
                           nodstr = s1 + s2;
                           xnod.InnerText = nodstr.Replace("\n", "&KeyEnter;");
                           if (xnod.InnerText == "")
                           {
                               xmnod.RemoveChild(xnod);
                           }
                           return;
                       }
                   }
               }
           }
       }

       /// <summary>
       /// Unlike SetXmlTxt, the caret goes after the filled field whose element name matches
       /// currnod. currnod must not be null.
       /// </summary>
       public static int GetXmlStr(XmlDocument xmdoc, RichTextBox richTextBox1, XmlNode currnod)
       {
           string outstr = "";
           int start = 0;
           foreach (XmlNode xnod in xmdoc["Root"]["InstanceData"].ChildNodes)
           {
               if (xnod.Attributes["Title"] != null)
               {
                   if (xnod.Attributes["Value"] != null)
                   {
                       outstr += xnod.Attributes["Value"].InnerText;
                       if (currnod.Name == xnod.Name)
                       {
                           start = outstr.Length;
                       }
                   }
                   else
                   {
                       outstr = outstr + "{" + xnod.Attributes["Title"].InnerText + "}";
                   }
               }
               else
               {
                   // Each line break counts as one character, as in the editor.
                   outstr += xnod.InnerText.Replace("&KeyEnter;", "\n");
               }
           }
           richTextBox1.Text = outstr.Replace("&KeyEnter;", "\n");
           richTextBox1.SelectionStart = start; return start;
       }

       public static string GetTreeData(string treename, string clsstr)
       {
           return "";
       }

       /// <summary>
       /// If no empty field matches and start is 0, the caret goes to the end of the text.
       /// </summary>
       public static void SetXmlTxt(XmlDocument xmdoc, int start, System.Windows.Forms.RichTextBox richTextBox1, XmlNode currnod)
       {
           string outstr = "";
           foreach (XmlNode xnod in xmdoc["Root"]["InstanceData"].ChildNodes)
           {
               if (xnod.Attributes["Title"] != null)
               {
                   if (xnod.Attributes["Value"] != null)
                   {
                       outstr += xnod.Attributes["Value"].InnerText;
                   }
                   else
                   {
                       outstr = outstr + "{" + xnod.Attributes["Title"].InnerText + "}";
                       if (currnod != null && currnod.Name != "FreeText" && xnod.Name == currnod.Name)
                       {
                           start = outstr.Length;
                       }
                   }
               }
               else
               {
                   // Each line break counts as one character, as in the editor.
                   outstr += xnod.InnerText.Replace("&KeyEnter;", "\n");
               }
           }
           string realpl = outstr.Replace("&KeyEnter;", "\n");
           if (start == 0)
               start = realpl.Length;
           richTextBox1.Text = realpl;
           richTextBox1.SelectionStart = start;
       }
    }
}
