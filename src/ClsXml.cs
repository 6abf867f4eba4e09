/*
 * Keeps an XML record and a RichTextBox editor in step. The record's Root/InstanceData children
 * are either fields with a Title attribute, or free-text nodes whose "&KeyEnter;" markers stand
 * for line breaks. A field is shown as its Value when it has one, and as "{Title}" when it does
 * not. Most methods rebuild that same displayed string node by node, so that a caret offset in the
 * editor can be mapped to the node covering it. SaveXml, RemoveSel and RemoveItmXml change the
 * node at the caret, and GetXmlTxt, GetXmlStr or SetXmlTxt then rewrite the editor text from the
 * record. Other helpers build field definitions under Root/MetaData, fill a field's Itms option
 * list, and search trees by element name or Title.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

namespace NurEmrMaintain
{
    /// <summary>
    /// Has only static members; the public static fields carry state between calls of these methods
    /// and their callers.
    /// </summary>
    class ClsXml
    {
        /// <summary>
        /// GetString stores the field found at the caret here, and getPreviousNod stores the
        /// sibling before the field it finds. getPreviousNod clears this on every call, while
        /// GetString clears it only when start is non-zero, so it can be null after either call.
        /// </summary>
        public static XmlNode CurrNod =null;
        public static int FocuStPos=0;
        public static int FocuLen = 0;
        /// <summary>
        /// RemoveSel sets this to the first offset of the removed selection.
        /// </summary>
        public static int RefreshStPos = 0;
        public static int RefreshEnPos = 0;
        #region 获得花括号串
        /// <summary>
        /// 获取花括号串
        /// </summary>
        public static string GetComStr(XmlNode xnod)
        {
            // Appends "{Title}" for each direct child that has a Title attribute, in document
            // order, and ignores any Value. Children without a Title, such as free text, add
            // nothing. Example: children titled A and B give "{A}{B}", and a node with no children
            // gives an empty string.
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

        /// <summary>
        /// Replaces the option list of field node xnod. An existing Itms child is dropped, the
        /// Title is overwritten from textBox1, and each non-empty line of txt becomes one Itm under
        /// a new Itms element appended as the last child.
        /// </summary>
        public static void AddItm(TextBox txt, XmlNode xnod, XmlDocument xdoc, TextBox textBox1)
        {
            if (xnod["Itms"] != null)
            {
                // Removing before appending means a node that had one Itms child still has exactly
                // one afterwards.
                xnod.RemoveChild(xnod["Itms"]);
            }
            // Assumes xnod already has a Title attribute; only its text is replaced.
            xnod.Attributes["Title"].InnerText = textBox1.Text;
            XmlNode xItms = xdoc.CreateElement("", "Itms", "");
            // Blank lines in the box are skipped, so they leave no empty Itm elements.
            for (int i = 0; i < txt.Lines.GetLength(0); i++)
            {
                if (txt.Lines[i] != "")
                {
                    XmlNode xi = xdoc.CreateElement("", "Itm", "");
                    string txtItm = txt.Lines[i];
                    // A one-character option gets a trailing space, so "A" is stored as the two
                    // characters "A "; longer lines are stored unchanged.
                    if (txtItm.Length == 1)
                    {
                        txtItm = txtItm + " ";
                    }
                    xi.InnerText = txtItm;
                    xItms.AppendChild(xi);
                }
            }
            xnod.AppendChild(xItms);
        }

        /// <summary>
        /// Does the same list replacement as AddItm, but takes the options from one caret-separated
        /// string and leaves the Title alone. Empty pieces are skipped and single characters are
        /// not padded: "a^^b^" gives Itm "a" and Itm "b".
        /// </summary>
        public static void AddItmPrn(string txtstr, XmlNode xnod, XmlDocument xdoc)
        {
            if (xnod["Itms"] != null)
            {
                xnod.RemoveChild(xnod["Itms"]);
            }
            XmlNode xItms = xdoc.CreateElement("", "Itms", "");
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
        /// <summary>
        /// Deletes the span [start, start+selecttext.Length) of the displayed text from
        /// InstanceData in two passes. The walk below rebuilds the displayed string and marks each
        /// affected node with a Rem attribute: "Y" means drop the node, and "keep^cut" means trim
        /// free text at one end. Free text that holds the whole span is edited directly. DelItmXml
        /// then applies the marks. A field is dropped whenever its end offset lies in (start, end],
        /// even if it begins before start; a field ending after end is kept whole.
        /// </summary>
        public static void RemoveSel(XmlDocument xmdoc, int start, string selecttext)
        {
            string shown = "";
            int end = start + selecttext.Length;
            RefreshStPos = start;
            // Expects Root and InstanceData to exist; if either is missing, this indexer chain
            // yields null and the loop throws.
            foreach (XmlNode xnod in xmdoc["Root"]["InstanceData"].ChildNodes)
            {
                if (xnod.Attributes["Title"] != null)
                {
                    if (xnod.Attributes["Value"] != null)
                    {
                        shown += xnod.Attributes["Value"].InnerText;
                        // shown.Length is now this node's end offset. Example with start 4 and end
                        // 9: a value ending at 6 or at 9 is marked, while one ending at 4 or at 10
                        // is not.
                        if (shown.Length > start && shown.Length <= end)
                        {
                            XmlAttribute rem = xmdoc.CreateAttribute("Rem");
                            rem.Value = "Y";
                            xnod.Attributes.Append(rem);
                        }                        
                    }
                    else
                    {
                        shown = shown + "{" + xnod.Attributes["Title"].InnerText + "}";
                        if (shown.Length > start && shown.Length <= end)
                        {
                            XmlAttribute rem = xmdoc.CreateAttribute("Rem");
                            rem.Value = "Y";
                            xnod.Attributes.Append(rem);
                        }
                    }
                }
                else
                {
                    // Line breaks are restored to single characters so that lengths match the
                    // editor's offsets.
                    string nodstr = xnod.InnerText.Replace("&KeyEnter;", "\n");
                    shown = shown + nodstr  ;
                    int curlen = nodstr.Length ;
                    int nowlen = shown.Length ;
                    // The selection lies wholly inside this free text, so the middle is cut out in
                    // place. Example: the node covers offsets 10..20 (curlen 10), start 12, end
                    // 15; headLen is 2 and tailLen is 5, keeping "xx" plus the last 5 characters.
                    if (nowlen - curlen < start && nowlen > end )
                    {
                        int headLen = start - (nowlen - curlen) ;
                        int tailLen = nowlen - end ;
                        string head = nodstr.Substring(0, headLen);
                        string tail = nodstr.Substring(curlen - tailLen);
                        nodstr = head + tail;
                        xnod.InnerText = nodstr.Replace("\n", "&KeyEnter;");

                    }
                    else
                    {
                        // The span ends inside this node but began in an earlier node, so the
                        // node's first cutLen characters go. Example: the node covers 10..20 and
                        // end is 14; tailLen is 6 and cutLen is 4, giving Rem "0^4".
                        if (shown.Length > end  && nowlen - curlen < end )
                        {
                            int tailLen = nowlen - end ;
                            int cutLen = curlen - tailLen;
                            XmlAttribute rem = xmdoc.CreateAttribute("Rem");
                            rem.Value = "0^" + cutLen.ToString();
                            xnod.Attributes.Append(rem);
                        }
                        if (shown.Length > start && shown.Length <= end)
                        {
                            // The node starts before the span and ends inside it, so its head is
                            // kept. Example: the node covers 10..20, start is 16 and end is 25;
                            // cutLen is 4 and keepLen is 6, giving Rem "6^4".
                            if (nowlen - curlen < start )
                            {
                                int cutLen = nowlen - start ;
                                int keepLen = curlen - cutLen;
                                XmlAttribute rem = xmdoc.CreateAttribute("Rem");
                                rem.Value = keepLen.ToString() + "^" + cutLen.ToString();
                                xnod.Attributes.Append(rem);
 
                            }
                            else
                            {
                                // The node lies wholly within the span and is dropped.
                                XmlAttribute rem = xmdoc.CreateAttribute("Rem");
                                rem.Value = "Y";
                                xnod.Attributes.Append(rem);
                            }
                        }
                     }
                } 
            }
           // The marks set during the walk are applied here, only after the walk has finished.
           DelItmXml(xmdoc);
        }
        /// <summary>
        /// 在xml中删除
        /// </summary>
        public static void DelItmXml(XmlDocument xmdoc)
        {
            // Applies the Rem marks left by RemoveSel. A "Y" node is removed, and the scan
            // restarts from the first child through recursion. A "keep^cut" node has its free text
            // trimmed and its mark removed.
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
                        string[] parts;
                        parts = remvalue.Split('^');

                        // Both parts must be integers within the Int16 range, or Convert.ToInt16
                        // throws.
                        int keepLen = Convert.ToInt16(parts[0]);
                        int cutLen = Convert.ToInt16(parts[1]);
                        string nodstr = xnod.InnerText.Replace("&KeyEnter;", "\n");
                        string head; string tail;
                        // A first part of 0 means "drop the head": only the text after cutLen is
                        // kept. Any other value means "keep the head": the first keepLen characters
                        // stay.
                        if (keepLen == 0)
                        {
                            // Example: "0^4" on "abcdefgh" keeps "efgh".
                            head = nodstr.Substring(keepLen, cutLen);
                            tail = nodstr.Substring(cutLen);
                            xnod.InnerText = tail.Replace("\n", "&KeyEnter;");
                            
                        }
                        else
                        {
                            // Example: "6^4" on "abcdefghij" keeps "abcdef"; the cut length is not
                            // read in this branch.
                            head = nodstr.Substring(0, keepLen);
                            tail = nodstr.Substring(keepLen);
                            xnod.InnerText = head.Replace("\n", "&KeyEnter;");
                        }               
                        // Removing the mark stops a later call from trimming the same node again.
                        xnod.Attributes.Remove(xnod.Attributes["Rem"]);
                    }
                }

            }
        }
        /// <summary>
        /// Returns the displayed offset where the unfilled field titled nodname begins, which is
        /// the length of all displayed text before its "{Title}". It returns 0 when no unfilled
        /// field has that Title or when that field comes first. start is not read, and filled
        /// fields with that Title are passed over.
        /// </summary>
        public static int GetStrLen(XmlDocument xmdoc,int start, string nodname)
        {
            string shown = "";
            int retint = 0;
            foreach (XmlNode xnod in xmdoc["Root"]["InstanceData"].ChildNodes)
            {
                if (xnod.Attributes["Title"] != null)
                {
                    if (xnod.Attributes["Value"] != null)
                    {
                        shown += xnod.Attributes["Value"].InnerText;
                    }
                    else
                    {
                        if (xnod.Attributes["Title"].InnerText == nodname)
                        {
                            retint = shown.Length;
                            break;
                        }
                        else
                        {
                            shown = shown + "{" + xnod.Attributes["Title"].InnerText + "}";                        
                        }
                    }
                }
                else
                {
                    string nodstr = xnod.InnerText.Replace("&KeyEnter;", "\n");
                    shown = shown + nodstr;
                } 
            }
            return retint;
        }

        /// <summary>
        /// Writes one editor change into InstanceData at displayed offset start, with changetyp
        /// choosing the change. "drag" inserts a copy of currnod. "keydown" inserts the text typed
        /// between PrePos and AfterPos in richTextBox1. "KeyEnter" puts a line-break marker into
        /// free text. "Value" splices typed text into a filled field's value. The method first
        /// makes sure Root/InstanceData exist and handles an empty record and offset 0. It then
        /// walks the nodes until one reaches start; every branch returns after making its single
        /// change.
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
            string shown = "";
            #region xml 中无内容
            // With no nodes yet, a drag adds the field alone, and typing stores the whole editor
            // text as one free-text node. Other change types fall through to a walk that finds
            // nothing.
            if (xmdoc["Root"]["InstanceData"].ChildNodes.Count == 0)
            {
                if (changetyp == "drag")
                {
                    // Clone makes a deep copy, so currnod itself is not moved into this record.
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
            // At offset 0, a drag puts the field before the first node. Typing adds a new
            // free-text node in front only when the first node is not free text. Otherwise it
            // falls through to the walk, which splices the text in at the head of that free-text
            // node.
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
                        // PrePos..AfterPos is the typed span in the editor; for example, PrePos 4
                        // and AfterPos 6 take the two characters at offsets 4 and 5.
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
                        shown += xnod.Attributes["Value"].InnerText;
                        // A drag at the exact end of a filled value places the new field directly
                        // after it.
                        if (changetyp == "drag" && shown.Length == start)
                        {
                            xmdoc["Root"]["InstanceData"].InsertAfter(currnod.Clone(), xnod);
                            return;
                        }
                        if (changetyp == "Value")
                        {
                            // Splices the typed text into the filled value at the caret. tailLen is
                            // the number of value characters after the caret. Example: shown length
                            // 12, start 10, value "abcde"; tailLen is 2 and headLen is 3, giving "abc"
                            // + new + "de". The field is the one GetString finds at the caret: one that
                            // ends there only when its name contains none of M, O, D.
                            if (shown.Length > start || (shown.Length == start && xnod.Name.IndexOf("M") == -1 && xnod.Name.IndexOf("O") == -1 && xnod.Name.IndexOf("D") == -1))
                            {
                                string newstr = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                                string value = xnod.Attributes["Value"].Value;
                                int tailLen = shown.Length - start;
                                int headLen = value.Length - tailLen;
                                string head = value.Substring(0, headLen);
                                string tail = value.Substring(headLen, tailLen);
                                head = head.Insert(head.Length, newstr);
                                value = head + tail;
                                xnod.Attributes["Value"].Value = value;
                                return;
                            }
                        }
                        // Typing exactly at the end of a filled field whose element name contains
                        // M, O or D starts a new free-text node after that field and leaves its
                        // value alone. These are the names for which GetString reports no field at
                        // such a caret.
                        if (changetyp == "keydown" && (shown.Length == start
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
                        shown = shown + "{" + xnod.Attributes["Title"].InnerText + "}";
                        // Typing or dragging directly after an unfilled "{Title}" puts the new
                        // node after that field.
                        if (changetyp == "keydown" && shown.Length == start)
                        {
                            string newstr1 = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                            XmlNode xxfree = xmdoc.CreateElement("", "FreeText", "");
                            xxfree.InnerText = newstr1;
                            xmdoc["Root"]["InstanceData"].InsertAfter(xxfree, xnod);
                            return;
                        }
                        if (changetyp == "drag" && shown.Length == start)
                        {
                            xmdoc["Root"]["InstanceData"].InsertAfter(currnod.Clone(),xnod);
                            return;
                        }
                    }
                }
        #endregion
                else
                {
                    string nodstr = xnod.InnerText.Replace("&KeyEnter;", "\n");
                    shown = shown + nodstr;
                    // Example: free text "abcd" covers 3..7 and start is 5; tailLen is 2 and
                    // headLen is 2, giving "ab&KeyEnter;cd".
                    if (changetyp == "KeyEnter")
                    {
                        // Using >= lets a caret at this node's end offset be handled here, so text
                        // typed directly after free text extends that node.
                        if (shown.Length >= start)
                        {
                            string ss = "&KeyEnter;";
                            int tailLen = shown.Length - start;
                            int headLen = nodstr.Length - tailLen;
                            string head = nodstr.Substring(0, headLen);
                            string tail = nodstr.Substring(headLen, tailLen);
                            head = head.Insert(head.Length, ss);
                            nodstr = head + tail;
                            xnod.InnerText = nodstr.Replace("\n", "&KeyEnter;");
                            return;
                        }
                    }
                    // The typed text is spliced in at the caret by the same head/tail arithmetic
                    // as KeyEnter, and line breaks are re-encoded on store.
                    if (changetyp == "keydown")
                    {
                        if (shown.Length >= start)
                        {
                            string newstr1 = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                            int tailLen = shown.Length - start;
                            int headLen = nodstr.Length - tailLen;
                            string head = nodstr.Substring(0, headLen);
                            string tail = nodstr.Substring(headLen, tailLen);
                            head = head.Insert(head.Length, newstr1);
                            nodstr = head + tail;
                            xnod.InnerText = nodstr.Replace("\n", "&KeyEnter;");
                            return;
                        }
                    }
                    if (changetyp == "drag")
                    {
                        // A drag at the end of free text inserts the field after it. A drag inside
                        // free text splits that node around the field.
                        if (shown.Length == start)
                        {
                            xmdoc["Root"]["InstanceData"].InsertAfter(currnod.Clone(), xnod);
                            return;

                        }
                        if (shown.Length > start)
                        {
                            int curlen = nodstr.Length;
                            // headLen is the caret offset inside this node. Example: the node
                            // covers 5..12 and start is 8, so headLen is 3.
                            int headLen = start - (shown.Length - curlen);
                            string head = nodstr.Substring(0, headLen);
                            string tail = nodstr.Substring(headLen, nodstr.Length - headLen);

                            // The node is split in three: the head text, the field copy, and the
                            // tail text. Each piece is inserted after the one before it, and the
                            // original node is removed last because it serves as the first anchor.
                            XmlNode xfree1 = xmdoc.CreateElement("", "FreeText", "");
                            xfree1.InnerText = head.Replace("\n", "&KeyEnter;");
                            xmdoc["Root"]["InstanceData"].InsertAfter(xfree1, xnod);

                            XmlNode currnod1 = currnod.Clone();
                            xmdoc["Root"]["InstanceData"].InsertAfter(currnod1, xfree1);

                            XmlNode xfree2 = xmdoc.CreateElement("", "FreeText", "");
                            xfree2.InnerText = tail.Replace("\n", "&KeyEnter;");
                            xmdoc["Root"]["InstanceData"].InsertAfter(xfree2, currnod1);

                            xmdoc["Root"]["InstanceData"].RemoveChild(xnod);
                            return;
                        }

                    }
                }
            }
        }

       /// <summary>
       /// Returns the Title of the field at the caret and stores that node in CurrNod. It returns
       /// "" when the caret is at 0, reaches free text, or sits directly after an unfilled
       /// "{Title}". Nodes are scanned in order, and the first node whose end reaches start decides
       /// the result.
       /// </summary>
       public static string GetString(XmlNode xnod, int start)
        {
            string OutputStr = "";
            // Offset 0 returns before CurrNod is cleared, so CurrNod keeps its earlier value in
            // that case.
            if (start == 0) return "";
            string shown = "";
            CurrNod = null;
            foreach (XmlNode xn in xnod.ChildNodes)
            {

                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        shown += xn.Attributes["Value"].InnerText;
                        // Example: value "abc" covers 5..8. A start of 6 or 7 selects this field;
                        // a start of 8 selects it only when the element name contains none of M, O
                        // and D.
                        if (shown.Length > start)
                        {
                            CurrNod = xn; return xn.Attributes["Title"].InnerText;
                        }
                        else
                        {
                            if (shown.Length == start && (xn.Name.IndexOf("M") == -1 && xn.Name.IndexOf("O") == -1 && xn.Name.IndexOf("D") == -1))
                            {
                                CurrNod = xn; return xn.Attributes["Title"].InnerText; 
                            }
                        }
                    }
                    else
                    {
                        shown = shown + "{" + xn.Attributes["Title"].InnerText + "}";
                        if (shown.Length > start)
                        {
                            CurrNod = xn; return xn.Attributes["Title"].InnerText;
                        }
                        else
                        {
                            if (shown.Length == start)
                            {
                               return "";
                            }
                        }
                    }
                }
                else
                {
                    // The first free-text node that reaches the caret ends the search with no
                    // field, even when the caret is at its end.
                    shown += xn.InnerText.Replace("&KeyEnter;", "\n");
                    if (shown.Length == start) { return ""; }
                    if (shown.Length > start) { return ""; }
                }
            }
            // Reached only when start lies past all displayed text.
            return OutputStr;
        }
       /// <summary>
       /// Works like GetString, but returns the displayed text of the field at the caret and does
       /// not touch CurrNod. A filled field whose end reaches start returns its Value, with no
       /// element-name check. An unfilled field the caret lies inside returns "{Title}". Any other
       /// case returns "".
       /// </summary>
       public static string getItmString(XmlNode xnod, int start)
       {
            string OutputStr = "";
            if (start == 0) return "";
            string shown = "";
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        shown += xn.Attributes["Value"].InnerText;
                        if (shown.Length >= start) { return xn.Attributes["Value"].InnerText; }
                    }
                    else
                    {
                        shown = shown + "{" + xn.Attributes["Title"].InnerText + "}";
                        if (shown.Length > start) { return "{" + xn.Attributes["Title"].InnerText + "}"; }
                        else
                        {
                            if (shown.Length == start) { return ""; }
                        }
                    }
                }
                else
                {
                    shown += xn.InnerText.Replace("&KeyEnter;", "\n");
                    if (shown.Length == start) { return ""; }
                    if (shown.Length > start) { return ""; }
                }
            }
            return OutputStr;
        }

        /// <summary>
        /// Returns the first direct child of xnod whose Title equals nodname, or null if there is
        /// none. It does not descend, and a null xnod also gives null.
        /// </summary>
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

        /// <summary>
        /// Fills a field by adding or overwriting its Value attribute. From then on, the methods
        /// above show this text instead of "{Title}", even when ItmSel is empty, because they test
        /// only whether the attribute is present.
        /// </summary>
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
        /// Rewrites the editor from InstanceData. The caret goes after the unfilled field whose
        /// Title matches currnod's Title, or to the given start when nothing matches. If several
        /// fields match, the last one wins.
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
                        // currnod needs a Title attribute unless it is null or a FreeText node.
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
            // Setting Text replaces the whole box content, and only then is the caret placed.
            richTextBox1.Text = outstr;
            richTextBox1.SelectionStart = start;
        }

        /// <summary>
        /// Returns the distance from startindex back to the nearest "{" or "}" before it, counting
        /// that brace. When no brace comes before it, the result is startindex. Example: for
        /// "ab{cd}ef" with startindex 7, the scan sees 'e' and then '}', so it returns 2. A
        /// startindex at or past the text length returns 0.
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
                        // A subtree's result ends the scan only when it is not empty; otherwise
                        // the following siblings are still checked.
                        if (xn.ChildNodes.Count != 0) outstr = findType(nodname, xn);
                        if (outstr != "") return outstr;
                    }
                }

            }
            return outstr;
        }

        /// <summary>
        /// Works like GetString, but when the caret lies inside an unfilled field it returns that
        /// field's Title. In that case it leaves the field's preceding sibling in CurrNod, or null
        /// when the field is first. A filled field whose end reaches start returns its Title and
        /// leaves CurrNod null. Free text that reaches the caret, or a caret directly after
        /// "{Title}", gives "".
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
        /// Adds a field definition under Root/MetaData, first creating Root, MetaData and
        /// InstanceData where they are missing. An empty name stops right after that, so such a
        /// call only builds the skeleton.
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

            // A name starting with uppercase D also gets DateFlag and TimeFlag set to "Y". The
            // element is new, so both null checks always pass.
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

        /// <summary>
        /// Builds the same element as AddItmNod, but appends it to the given parent and creates no
        /// skeleton. name must not be empty, since its first character is read.
        /// </summary>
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
                    // A deeper result stops the scan only when it is non-null; otherwise the
                    // remaining siblings are checked.
                    if (xn.ChildNodes.Count != 0) retnode = GetNode(nodname, xn);
                    if (retnode != null) break;
                }
            }
            return retnode;
        }

        /// <summary>
        /// Searches depth-first by element name like GetNode, but descends only into children whose
        /// element name starts with G or T. Every child at each level visited is still compared.
        /// </summary>
        public static XmlNode findNode(string nodname, XmlNode xnod)
        {
            XmlNode retnode = null;
            if (xnod == null) return retnode;
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                // Stops at the next sibling once a recursive call has found a match.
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

        /// <summary>
        /// Compares every direct child and descends into any child that has children. Those deeper
        /// levels are searched with findNode, so below the first level only G and T subtrees are
        /// entered.
        /// </summary>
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
                    if (xn.ChildNodes.Count != 0) retnode = findNode(nodname, xn);
                }
            }
            return retnode;
        }

       /// <summary>
       /// Puts each child's InnerText of xnod into txt as one line, in order; for example, an Itms
       /// list written by AddItm shows padded entries with their trailing space. A null node leaves
       /// txt unchanged.
       /// </summary>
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
       /// Deletes one item at the caret among xmnod's children, with typ choosing the item. "Value"
       /// removes the character before start from the filled value covering it, and "free" does the
       /// same in free text. "nod" removes the first unfilled field whose element name equals
       /// nodname, without using start. A value or free text left empty loses its whole node.
       /// </summary>
       public static void RemoveItmXml(XmlNode xmnod, int start, string nodname, string typ, RichTextBox richTextBox1)
       {
           string shown = "";
           foreach (XmlNode xnod in xmnod.ChildNodes)
           {
               if (xnod.Attributes["Title"] != null)
               {
                   if (xnod.Attributes["Value"] != null)
                   {
                       shown += xnod.Attributes["Value"].InnerText;
                       if (typ == "Value")
                       {
                           // Only a field whose value lies before the caret loses a character.
                           if (shown.Length >= start && shown.Length - xnod.Attributes["Value"].InnerText.Length < start)
                           {
                               string value = xnod.Attributes["Value"].InnerText;
                               // Example: value "abcde" covers 10..15 and start is 12. tailLen is
                               // 3 and headLen is 2; head "ab" is trimmed to "a", giving "acde",
                               // so the 'b' before the caret is gone.
                               int tailLen = shown.Length - start;
                               int headLen = value.Length - tailLen;
                               string head = value.Substring(0, headLen);
                               head = head.Remove(headLen - 1);
                               string tail = value.Substring(headLen, tailLen);
                               xnod.Attributes["Value"].InnerText = head + tail;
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
                       // The "nod" match is checked before this field's "{Title}" is added to
                       // shown.
                       if (typ == "nod")
                       {
                           if (xnod.Name == nodname)
                           {
                               xmnod.RemoveChild(xnod);
                               return;
                           }
                       }
                       shown = shown + "{" + xnod.Attributes["Title"].InnerText + "}";
                   }
               }
               else
               {
                   string nodstr = xnod.InnerText.Replace("&KeyEnter;", "\n");
                   shown += nodstr;
                   if (typ == "free")
                   {
                       // This matches free text that starts before the caret and ends at or after
                       // it, so headLen is at least 1 and the Remove below is valid.
                       if (shown.Length >= start && shown.Length - nodstr.Length < start)
                       {
                           string e = richTextBox1.Text.Substring(start - 1, 1);
                           string text = nodstr;
                           int tailLen = shown.Length - start;
                           int headLen = nodstr.Length - tailLen;
                           string head = text.Substring(0, headLen);
                           head = head.Remove(headLen - 1);
                           string tail = text.Substring(headLen, tailLen);
                           nodstr = head + tail;
                           xnod.InnerText = nodstr.Replace("\n", "&KeyEnter;");
                           // An empty result means the node held only the character just removed,
                           // so the node itself is dropped.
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
       /// Rewrites the editor from InstanceData like GetXmlTxt. It puts the caret at the end of the
       /// filled field whose element name equals currnod's, and returns that offset, or 0 when
       /// nothing matches. currnod must not be null, and if several fields match, the last one sets
       /// the offset.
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
       /// Does the same rebuild as GetXmlTxt, but matches the unfilled field by element name rather
       /// than by Title. When the caret ends up at 0, it is moved to the end of the text. Example:
       /// start 0, no match and 20 displayed characters put the caret at 20.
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
           // Only a start passed in as 0 can reach here as 0, because a match sets the offset to
           // at least the length of "{Title}".
           if (start == 0)
               start = realpl.Length;
           richTextBox1.Text = realpl;
           richTextBox1.SelectionStart = start;
       }
    }
}
