/*
 * Keeps an XML instance document, Root/InstanceData, in step with the text shown in a RichTextBox,
 * and edits it from cursor offsets. The children of InstanceData are text nodes, titled field
 * elements and nested Segment elements. Position walks visit them in document order and descend
 * into each Segment, appending each node's shown form to the static InstanceStr: a field's Value,
 * "{Title}" for a field without Value, or a text node's InnerText with &KeyEnter; and &nbsp; shown
 * as newline and space. The length reached is the shown offset, which is compared with the cursor
 * to find, insert, split or remove nodes. Wrappers such as SaveXml, RemoveSel and GetString clear
 * InstanceStr before walking, so walks must not overlap; CurrNod and the highlight fields also
 * carry state from one call to the next.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;

namespace NurEmrMaintain
{
    class ClsGXml
    {
        /// <summary>
        /// Field found under the cursor by GetS, or the sibling before a field found by
        /// getPreviousNod. GetLen and RemoveItm compare against it through SameSegment, which reads
        /// its ParentNode, so before those calls it must be set to a node that has a parent.
        /// </summary>
        public static XmlNode CurrNod = null;
        /// <summary>
        /// Start and length of the field last painted Gold by SetSel or RefreshRich. GetSelPos
        /// repaints that range GreenYellow and then zeroes both; a FocuLen of 0 means no range is
        /// recorded.
        /// </summary>
        public static int FocuStPos = 0;
        public static int FocuLen = 0;
        /// <summary>
        /// Start of the last range marked by SetRevFlag; RefreshRich repaints fields and text that
        /// begin between this offset and the cursor.
        /// </summary>
        public static int RefreshStPos = 0;
        public static int RefreshEnPos = 0;
        /// <summary>
        /// Shown text of the nodes visited so far in the current walk; its Length is the offset of
        /// the next node. Nested Segment calls add to the same string, which keeps offsets
        /// continuous across levels. It must be empty at the start of a walk, and most walks reset
        /// it when they stop at a match.
        /// </summary>
        public static string InstanceStr = "";
        /// <summary>
        /// Set to "Y" while GetSelPos or RefreshRich move the selection and paint, and set to "N"
        /// when they finish.
        /// </summary>
        public static string RefFlag = "";
        //取得组件名称
        public static string GetComStr(XmlNode xnod)
        {
            string s= "";
            // Only direct children with a Title attribute contribute, each as "{Title}". For
            // children titled A and B the result is "{A}{B}"; with no titled child it is empty.
            foreach(XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Attributes["Title"] != null)
                {
                    s = s + "{" + xn.Attributes["Title"].InnerText + "}";
                }
            }
            return s;
        }
 
        //修改词条
        public static void AddItm(TextBox txt, XmlNode xnod, XmlDocument xdoc, TextBox textBox1)
        {
            // Any existing Itms list is dropped first, so the box content replaces the items
            // instead of adding to them.
            if (xnod["Itms"] != null)
            {
                xnod.RemoveChild(xnod["Itms"]);
            }
            // The node must already carry a Title attribute; the text of the title box overwrites
            // it.
            xnod.Attributes["Title"].InnerText = textBox1.Text;
            XmlNode nnod = xdoc.CreateElement("", "Itms", "");
            // Each non-empty line becomes one Itm, in order, and blank lines are skipped. Lines
            // "a", "", "b" give two items, and SetItmStr later reads them back without the gap.
            for (int i = 0; i < txt.Lines.GetLength(0); i++)
            {
                if (txt.Lines[i] != "")
                {
                    XmlNode nod = xdoc.CreateElement("", "Itm", "");
                    nod.InnerText = txt.Lines[i];
                    nnod.AppendChild(nod);
                }
            }
            // The rebuilt list goes after the node's other children.
            xnod.AppendChild(nnod);
        }


        // 选中的位置范围缀亮
        public static void SetRevFlag(XmlDocument xmdoc, XmlNode xnod,  int start, string selecttext)
        {
            // Offsets here are on the shown text, where &KeyEnter; and &nbsp; count as one
            // character each; InstanceStr must be cleared by the caller before the first call, as
            // RemoveSel does.
            int end = start + selecttext.Length;
            // RefreshStPos keeps the selection start for a later RefreshRich; nested Segment calls
            // set the same value again.
            RefreshStPos = start;
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                // A Segment is walked with the same range, and its text continues the offsets of
                // the parent.
                if(xn.Name == "Segment")
                {
                    SetRevFlag(xmdoc, xn,  start, selecttext);
                    continue;
                }
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        InstanceStr = InstanceStr + xn.Attributes["Value"].InnerText;
                        // A field is removed whole when its last shown character falls in the
                        // selection: the offset after it must be above start and at most end.
                        // Example: start 10 and selected length 5 (end 15) give Rem "Y" to a value
                        // ending at offset 12, while one ending at 16 is kept.
                        if (InstanceStr.Length > start && InstanceStr.Length <= end)
                        {
                            XmlAttribute xatt = xmdoc.CreateAttribute("Rem");
                            xatt.Value = "Y";
                            xn.Attributes.Append(xatt);
                        }
                    }
                    else
                    {
                        InstanceStr = InstanceStr + "{" + xn.Attributes["Title"].InnerText + "}";
                        if (InstanceStr.Length > start && InstanceStr.Length <= end)
                        {
                            XmlAttribute xatt = xmdoc.CreateAttribute("Rem");
                            xatt.Value = "Y";
                            xn.Attributes.Append(xatt);
                        }
                    }
                    continue;
                }
                // A text node is measured in shown characters; ins_len - sl below is the offset
                // where it begins.
                string s = ReplaceStr(xn.InnerText,true);
                InstanceStr = InstanceStr + s;
                int sl = s.Length;
                int ins_len = InstanceStr.Length;
                // The selection lies strictly inside this one text node, so it is cut here
                // directly and no Rem mark is set. Example: node "abcdef" starting at 10, start
                // 12, length 2 (end 14): ss 2 and es 2 leave "ab" + "ef".
                if (ins_len - sl < start && ins_len > end)
                {
                    int ss = start - (ins_len - sl);//小于起始点长度
                    int es = ins_len - end;//大于终止点长度
                    string st = s.Substring(0,ss);
                    string en = s.Substring(sl-es);
                    s = st + en;
                    xn.InnerText = ReplaceStr(s, false);
                    continue;
                }
                // The node runs past end but begins before it, so its head up to end is marked
                // "0^n", meaning n characters to drop from the front. Example: "abcdef" from 12 to
                // 18 with end 14 gives esp 4, lnth 2 and Rem "0^2", so DelItmXml keeps "cdef".
                if (InstanceStr.Length > end)
                {
                    if (ins_len - sl < end)
                    {
                        int esp = ins_len - end;//大于终止点长度
                        int lnth = sl - esp;
                        XmlAttribute xatt1 = xmdoc.CreateAttribute("Rem");
                        xatt1.Value = "0^" + lnth.ToString();
                        xn.Attributes.Append(xatt1);
                    }
                }
                // The node ends inside the selection. If it began before start, Rem is "k^n": keep
                // k leading characters, and the n after them are selected. Example: "abcdef" from
                // 8 to 14 with start 12 gives ssp 2, lnth 4 and Rem "4^2", leaving "abcd". A node
                // wholly inside the selection gets "Y".
                if (InstanceStr.Length > start && InstanceStr.Length <= end)
                {
                    if (ins_len - sl < start)
                    {
                        int ssp = ins_len - start;//大于起始点长度
                        int lnth = sl - ssp;
                        XmlAttribute xatt1 = xmdoc.CreateAttribute("Rem");
                        xatt1.Value = lnth.ToString() + "^" + (ssp).ToString();
                        xn.Attributes.Append(xatt1);

                    }
                    else
                    {
                        XmlAttribute xatt = xmdoc.CreateAttribute("Rem");
                        xatt.Value = "Y";
                        xn.Attributes.Append(xatt);
                    }
                }
                continue;
            }
        }

        //选中的位置范围删除
        public static void RemoveSel(XmlDocument xmdoc, XmlNode xnod, int start, string selecttext)
        {
            // SetRevFlag does not reset InstanceStr itself, so it is cleared before marking and
            // again afterwards. No node changes length from a mark until the whole tree has been
            // marked.
            InstanceStr = "";
            SetRevFlag(xmdoc, xnod, start, selecttext);
            InstanceStr = "";
            // Removes the nodes marked "Y" and trims the nodes carrying split marks.
            DelItmXml(xnod);
        }

        
        //选中的位置范围同一元素内删除。
        public static void DelItmXml(XmlNode xmnod)
        {
            string rem;
            string[] parts;
            int ins;
            int len;
            string text;
            string head;
            string tail;
            // Applies the Rem marks left by SetRevFlag across this node and its Segments.
            foreach (XmlNode xn in xmnod.ChildNodes)
            {
                if (xn.Name == "Segment")
                {
                    DelItmXml(xn);
                    continue;
                }
                if (xn.Attributes["Rem"] != null )
                {
                    // After a marked child is removed, the walk starts again on the same parent.
                    // The siblings after it are still visited, and earlier ones have already lost
                    // their marks.
                    if (xn.Attributes["Rem"].Value == "Y")
                    {
                        xmnod.RemoveChild(xn);
                        DelItmXml(xmnod);
                    }
                    else
                    {
                        rem = xn.Attributes["Rem"].Value;
                        parts = rem.Split('^');
                        // Both counts go through Convert.ToInt16, so each must fit in a 16-bit
                        // signed value or the conversion throws.
                        ins = Convert.ToInt16(parts[0]);
                        len = Convert.ToInt16(parts[1]);
                        text = ReplaceStr(xn.InnerText,true);
                        // "0^n" keeps the text after the first n shown characters, and "k^n" keeps
                        // the first k. The kept part is converted back to the stored marker form.
                        if (ins == 0)
                        {
                            head = text.Substring(ins, len);
                            tail = text.Substring(len);
                            xn.InnerText = ReplaceStr(tail,false);
                        }
                        else
                        {
                            head = text.Substring(0, ins);
                            tail = text.Substring(ins);
                            xn.InnerText = ReplaceStr(head,false);
                        }
                        // The mark is removed so a later pass does not apply it again.
                        xn.Attributes.Remove(xn.Attributes["Rem"]);
                    }
                }
            }
        }

        //取得鼠标点位置，修改小节。
        public static int GetLen(XmlNode xmnod, int start,string nodname)
        {
            // Returns the shown offset where the first matching untitled-value field begins, or 0
            // when none matches. InstanceStr must start empty (GetStrLen clears it), and it still
            // holds the walked text when this returns.
            int index = 0;
            foreach (XmlNode xn in xmnod.ChildNodes)
            {
                if(xn.Name == "Segment")
                {
                  index = GetLen(xn, start, nodname);
                  // A nested result of 0 is read as no match, and the walk continues after the
                  // Segment, whose text is already counted in InstanceStr.
                  if (index == 0)
                  {
                      continue;
                  }
                  else
                  {
                      return index;
                  }
                }

                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        InstanceStr = InstanceStr + xn.Attributes["Value"].InnerText;
                    }
                    else
                    {
                        // Only untitled-value fields are matched, and the returned offset is the
                        // field's start, taken before its "{Title}" text is added. SameSegment
                        // needs CurrNod to be set, and to have a parent, beforehand.
                        if (xn.Name == nodname && SameSegment(CurrNod, xn))
                        {
                            index = InstanceStr.Length;
                            break;
                        }
                        InstanceStr = InstanceStr + "{" + xn.Attributes["Title"].InnerText + "}";
                    }
                    continue;
                }

                // Text nodes only advance the offset here.
                InstanceStr = InstanceStr + ReplaceStr(xn.InnerText,true);
            }
            return index;
        }

        //取得鼠标点位置，修改小节取唯一。
        public static int GetStrLen(XmlNode xmnod, int start, string nodname)
        {
            // Clears the shared text so that offsets count from the first node of xmnod.
            InstanceStr = "";
            return GetLen(xmnod, start,nodname);
        }

        //修改或插入文本、控件节点
        public static bool Save(XmlDocument xmdoc, XmlNode xmnod, int start, string changetyp, RichTextBox richTextBox1, XmlNode currnod, int PrePos, int AfterPos)
        {
            // Stops at the first node where changetyp and the node's shown end match the cursor,
            // and makes one edit there. "drag" inserts a clone of currnod, "KeyEnter" and
            // "KeySpace" insert a newline or space marker, and "keydown" and "Value" insert the
            // rich text box text between PrePos and AfterPos. Each edit clears InstanceStr and
            // returns true, so false means no edit was made.
            foreach (XmlNode xn in xmnod.ChildNodes)
            {
                if (xn.Name == "Segment")
                {
                   // A true result from inside a Segment ends the whole walk; otherwise the
                   // Segment's text stays counted and the walk goes on.
                   if (Save(xmdoc, xn, start, changetyp, richTextBox1, currnod, PrePos, AfterPos))
                   {
                       return true;
                   }
                    continue;
                }
                
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        InstanceStr = InstanceStr + xn.Attributes["Value"].InnerText;
                        // A valued field that ends exactly at the cursor takes the dragged clone,
                        // or a marker FreeText node, directly after it.
                        if (changetyp == "drag" && InstanceStr.Length == start)
                        {
                            xmnod.InsertAfter(currnod.Clone(), xn);
                            InstanceStr = "";
                            return true;
                        }
                        else if (InstanceStr.Length == start)
                        {
                            if (changetyp == "KeyEnter")
                            {
                                XmlNode nod = xmdoc.CreateElement("", "FreeText", "");
                                // The marker is stored as literal text, which every walk shows as
                                // a single newline or space character.
                                nod.InnerText = "&KeyEnter;";
                                xmnod.InsertAfter(nod, xn);
                                InstanceStr = "";
                                return true;
                            }
                            if (changetyp == "KeySpace")
                            {
                                XmlNode nod = xmdoc.CreateElement("", "FreeText", "");
                                nod.InnerText = "&nbsp;";
                                xmnod.InsertAfter(nod, xn);
                                InstanceStr = "";
                                return true;
                            }
                        }

                        // The field is the one GetS finds at the cursor: one that ends there only
                        // when its name contains none of M, O, D.
                        if (changetyp == "Value" && (InstanceStr.Length > start || (InstanceStr.Length == start && xn.Name.IndexOf("M") == -1 && xn.Name.IndexOf("O") == -1 && xn.Name.IndexOf("D") == -1)))
                        {

                            // The typed text is the rich text box content between PrePos and
                            // AfterPos; it is spliced into the value at the cursor. Example: value
                            // "12", field ending at offset 10, start 9: endlen 1, insp 1, giving
                            // "1" + typed + "2".
                            string add_str = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                            string str = xn.Attributes["Value"].Value;
                            int endlen = InstanceStr.Length - start;
                            int insp = str.Length - endlen;
                            string s = str.Substring(0, insp);
                            string en = str.Substring(insp, endlen);
                            s = s.Insert(s.Length, add_str);
                            str = s + en;
                            xn.Attributes["Value"].Value = str;
                            InstanceStr = "";
                            return true;
                        }
                        if (changetyp == "keydown" && InstanceStr.Length == start)
                        {
                                // Typing right after a field whose name contains M, O or D adds a
                                // new FreeText node after it and leaves the value unchanged. For
                                // other names nothing happens here, and the walk continues.
                                if (xn.Name.IndexOf("M") != -1 || xn.Name.IndexOf("O") != -1 || xn.Name.IndexOf("D") != -1)
                                {
                                    string add_str = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                                    XmlNode xnod1 = xmdoc.CreateElement("", "FreeText", "");
                                    xnod1.InnerText = add_str;
                                    xmnod.InsertAfter(xnod1, xn);
                                    InstanceStr = "";
                                    return true;
                                }

                        }
                        continue;
                    }
                    else
                    {
                        // A field shown as "{Title}" is never edited inside. Typed text, a dropped
                        // clone or a marker placed right after its closing brace becomes a new
                        // node after it.
                        InstanceStr = InstanceStr + "{" + xn.Attributes["Title"].InnerText + "}";
                        if (changetyp == "keydown" && InstanceStr.Length == start)
                        {
                            string add_str = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                            XmlNode xnod1 = xmdoc.CreateElement("", "FreeText", "");
                            xnod1.InnerText = add_str;
                            xmnod.InsertAfter(xnod1, xn);
                            InstanceStr = "";
                            return true;
                        }
                        if (changetyp == "drag" && InstanceStr.Length == start)
                        {
                            xmnod.InsertAfter(currnod.Clone(), xn);
                            InstanceStr = "";
                            return true;
                        }
                        else if (InstanceStr.Length == start)
                        {
                            if (changetyp == "KeyEnter")
                            {
                                XmlNode nod = xmdoc.CreateElement("", "FreeText", "");
                                nod.InnerText = "&KeyEnter;";
                                xmnod.InsertAfter(nod, xn);
                                InstanceStr = "";
                                return true;
                            }
                            if (changetyp == "KeySpace")
                            {
                                XmlNode nod = xmdoc.CreateElement("", "FreeText", "");
                                nod.InnerText = "&nbsp;";
                                xmnod.InsertAfter(nod, xn);
                                InstanceStr = "";
                                return true;
                            }
                        }
                        continue;
                    }
                }
                //全是字条
                string s1 = ReplaceStr(xn.InnerText,true); 
                InstanceStr = InstanceStr + s1;
                // The first text node ending at or after the cursor takes the marker at the
                // cursor. Example: "abcd" ending at 20 with start 18 gives endlen 2 and insp 2,
                // producing "ab&KeyEnter;cd".
                if (changetyp == "KeyEnter" && InstanceStr.Length >= start)
                {
                    string add_str = "&KeyEnter;";
                    int endlen = InstanceStr.Length - start;
                    int insp = s1.Length - endlen;
                    string s = s1.Substring(0, insp);
                    string en = s1.Substring(insp, endlen);
                    s = s.Insert(s.Length, add_str);
                    s1 = s + en;
                    // The shown text keeps newlines and spaces; they are written back as
                    // &KeyEnter; and &nbsp; markers in the stored text.
                    xn.InnerText = ReplaceStr(s1,false);
                    InstanceStr = "";
                    return true;
                }
                if (changetyp == "KeySpace" && InstanceStr.Length >= start)
                {
                    string add_str = "&nbsp;";
                    int endlen = InstanceStr.Length - start;
                    int insp = s1.Length - endlen;
                    string s = s1.Substring(0, insp);
                    string en = s1.Substring(insp, endlen);
                    s = s.Insert(s.Length, add_str);
                    s1 = s + en;
                    xn.InnerText = ReplaceStr(s1,false);
                    InstanceStr = "";
                    return true;
                }
                // Typed text is spliced in the same way, and any spaces and newlines in it are
                // then stored as markers.
                if (changetyp == "keydown" && InstanceStr.Length >= start)
                {
                    string add_str = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                    int endlen = InstanceStr.Length - start;
                    int insp = s1.Length - endlen;
                    string s = s1.Substring(0, insp);
                    string en = s1.Substring(insp, endlen);
                    s = s.Insert(s.Length, add_str);
                    s1 = s + en;
                    xn.InnerText = ReplaceStr(s1,false);
                    InstanceStr = "";
                    return true;
                }
                if (changetyp == "drag")
                {
                    // Dropped at the end of a text node, the clone goes after it; dropped inside
                    // the node, the node is split.
                    if (InstanceStr.Length == start)
                    {
                        xmnod.InsertAfter(currnod.Clone(), xn);
                        InstanceStr = "";
                        return true;
                    }
                    else if (InstanceStr.Length > start)
                    {
                        // Example: "hello" spanning 10 to 15 with start 12 gives stinc 2. The
                        // result is FreeText "he", the clone, then FreeText "llo", and the
                        // original node is removed. Both halves are new FreeText nodes whatever
                        // the original's name was.
                        int slen = s1.Length;
                        int stinc = start - (InstanceStr.Length - slen);
                        string sl = s1.Substring(0, stinc);
                        string ss = s1.Substring(stinc, s1.Length - stinc);
                        XmlNode xxnod = xmdoc.CreateElement("", "FreeText", "");
                        xxnod.InnerText = ReplaceStr(sl,false);
                        xmnod.InsertAfter(xxnod, xn);
                        XmlNode xxnod2 = currnod.Clone();
                        xmnod.InsertAfter(xxnod2, xxnod);
                        XmlNode xxnod3 = xmdoc.CreateElement("", "FreeText", "");
                        xxnod3.InnerText = ReplaceStr(ss,false);
                        xmnod.InsertAfter(xxnod3, xxnod2);
                        xmnod.RemoveChild(xn);
                        InstanceStr = "";
                        return true;
                    }
                }
            }
            return false;
        }

        // richtextbox内容特殊符号不作替代
        public static void SaveXml(XmlDocument xmdoc, XmlNode xmnod, int start, string changetyp, RichTextBox richTextBox1, XmlNode currnod, int PrePos, int AfterPos)
        {
            // Makes sure Root and InstanceData exist before anything else, even when xmnod is
            // null. xmnod is only tested for null; the walk itself always starts at InstanceData.
            InstanceStr = "";
            if (xmdoc["Root"] == null)
            {
                XmlNode nod = xmdoc.CreateElement("", "Root", "");
                xmdoc.AppendChild(nod);
            }
            if (xmdoc["Root"]["InstanceData"] == null)
            {
                XmlNode xrooto = xmdoc.CreateElement("", "InstanceData", "");
                xmdoc["Root"].AppendChild(xrooto);
            }
            if(xmnod == null)
            {
                return;
            }
            // An empty instance takes either the dragged clone or the whole rich text box text as
            // one FreeText node in marker form.
            if (xmdoc["Root"]["InstanceData"].ChildNodes.Count == 0)
            {
                if (changetyp == "drag")
                {
                    xmdoc["Root"]["InstanceData"].AppendChild(currnod.Clone());
                    return;
                }
                else if (changetyp == "keydown" || changetyp == "keydownBack")
                {
                    XmlNode nod = xmdoc.CreateElement("", "FreeText", "");
                    nod.InnerText = ReplaceStr(richTextBox1.Text,false);
                    xmdoc["Root"]["InstanceData"].AppendChild(nod);
                    return;
                }
            }
            // At offset 0 a drag goes before the first node. Typing goes into a new FreeText node
            // before it when the first node is not FreeText; a first FreeText node is left to
            // Save, which splices into it.
            if (xmdoc["Root"]["InstanceData"].ChildNodes.Count != 0 && start == 0)
            {
                if (changetyp == "drag")
                {
                    XmlNode xreo = xmdoc["Root"]["InstanceData"].ChildNodes[0];
                    xmdoc["Root"]["InstanceData"].InsertBefore(currnod.Clone(), xreo);
                    return;
                }
                else if (changetyp == "keydown" || changetyp == "keydownBack")
                {
                    XmlNode xreo = xmdoc["Root"]["InstanceData"].ChildNodes[0];
                    if (xreo.Name != "FreeText")
                    {
                        XmlNode nod = xmdoc.CreateElement("", "FreeText", "");
                        nod.InnerText = richTextBox1.Text.Substring(PrePos, AfterPos - PrePos);
                        xmdoc["Root"]["InstanceData"].InsertBefore(nod, xreo);
                        return;
                    }
                }
            }
           
            // Save has no branch for "keydownBack", so past the cases above it changes nothing.
            Save(xmdoc, xmdoc["Root"]["InstanceData"], start, changetyp, richTextBox1, currnod, PrePos, AfterPos);
        }

        public static string GetS(XmlNode xnod, int start)
        {
            // Returns the Title of the field under the cursor and stores that field in CurrNod. It
            // returns "" when the cursor is in or right after text, or right after a "{Title}"
            // field, and "NULL" when the text ends before start.
            string res = "NULL";
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Name == "Segment")
                {
                    res = GetS(xn, start);
                    if (res != "NULL")
                    {
                        return res;
                    }
                    continue;
                }

                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        InstanceStr = InstanceStr + xn.Attributes["Value"].InnerText;
                        // A value reaching past the cursor contains it, since every earlier node
                        // ended at or before start. Example: value "12" at 8 to 10 matches for
                        // start 8 or 9; for start 10 only the name test below decides.
                        if (InstanceStr.Length > start)
                        {
                            CurrNod = xn;
                            InstanceStr = "";
                            return xn.Attributes["Title"].InnerText;
                        }
                        else if (InstanceStr.Length == start)
                        {
                            if (xn.Name.IndexOf("M") == -1 && xn.Name.IndexOf("O") == -1 && xn.Name.IndexOf("D") == -1)
                            {
                                CurrNod = xn;
                                InstanceStr = "";
                                return xn.Attributes["Title"].InnerText;
                            }
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        // For "{Title}", the cursor may be anywhere from the opening brace to just
                        // before the closing one. For "{Age}" at 10 to 15, starts 10 to 14 match,
                        // and 15 gives "" with CurrNod unchanged.
                        InstanceStr = InstanceStr + "{" + xn.Attributes["Title"].InnerText + "}";
                        if (InstanceStr.Length > start)
                        {
                            CurrNod = xn;
                            InstanceStr = "";
                            return xn.Attributes["Title"].InnerText;
                        }
                        else if (InstanceStr.Length == start)
                        {
                            return "";
                        }
                        else
                        {
                            continue;
                        }
                    }
                    continue;
                }
                //全是字条
                InstanceStr = InstanceStr + ReplaceStr(xn.InnerText,true);
                // The first text node reaching the cursor ends the search with "", so no field is
                // picked while the cursor sits in free text.
                if (InstanceStr.Length == start)
                {
                    InstanceStr = "";
                    return "";
                }
                if (InstanceStr.Length > start)
                {
                    InstanceStr = "";
                    return "";
                }
            }
            return res;
        }

        //选中的光标去节点处理
        public static string ReplaceStr(string str, bool toShown)
        {
            // toShown turns stored markers into the characters that are shown, and false does the
            // reverse. Example: "a b\nc" is stored as "a&nbsp;b&KeyEnter;c", and each marker
            // counts as one shown character in every offset.
            string s = str;
            if (toShown == true)
            {
                s = s.Replace("&KeyEnter;", "\n");
                s = s.Replace("&nbsp;", " ");
            }
            else
            {
                s = s.Replace("\n", "&KeyEnter;");
                s = s.Replace(" ", "&nbsp;");
            }
            return s;
        }

        public static string GetString(XmlNode xnod, int start)
        {
            InstanceStr = "";
            // At offset 0 nothing lies before the cursor. The method returns before CurrNod is
            // reset, so CurrNod keeps its previous node.
            if (start == 0)
            {
                return "";
            }
            CurrNod = null;
            string s= GetS(xnod, start);
            // "NULL" from GetS means the cursor lies past all nodes; it is reported as "".
            if (s == "NULL")
            {
                s = "";
            }
            return s;
        }



        // 同一节点要素值，类型：Old,Current 值类型
        public static string GetItm(XmlNode xnod, int start)
        {
            // Works like GetS but returns the item text under the cursor and sets no CurrNod. The
            // result is a field's value when its name contains S or N, otherwise "{Title}"; text
            // gives "", and "NULL" means the text ended before start.
            string res = "NULL";
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Name == "Segment")
                {
                    res = GetItm(xn, start);
                    if (res != "NULL")
                    {
                        return res;
                    }
                    continue;
                }

                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        InstanceStr = InstanceStr + xn.Attributes["Value"].InnerText;
                        // Unlike GetS, a value ending exactly at the cursor also counts, whatever
                        // the field's name.
                        if (InstanceStr.Length >= start)
                        {
                            InstanceStr = "";
                            // Example: a field with Value "37" returns "37" when its name contains
                            // S or N, and otherwise its Title wrapped in braces.
                            if (xn.Name.IndexOf("S") != -1 || xn.Name.IndexOf("N") != -1)
                            {
                                return xn.Attributes["Value"].InnerText;
                            }
                            return "{" + xn.Attributes["Title"].InnerText + "}";
                        }
                        else
                        {
                            continue;
                        }
                    }
                    else
                    {
                        InstanceStr = InstanceStr + "{" + xn.Attributes["Title"].InnerText + "}";
                        // A "{Title}" field matches only while the cursor is before its last
                        // character; right after the brace the result is "".
                        if (InstanceStr.Length > start)
                        {
                            InstanceStr = "";
                            return "{" + xn.Attributes["Title"].InnerText + "}";
                        }
                        else if (InstanceStr.Length == start)
                        {
                            InstanceStr = "";
                            return "";
                        }
                        else
                        {
                            continue;
                        }
                    }
                    
                }
                //全是字条
                InstanceStr = InstanceStr + ReplaceStr(xn.InnerText,true);
                if (InstanceStr.Length == start)
                {
                    InstanceStr = "";
                    return "";
                }
                if (InstanceStr.Length > start)
                {
                    InstanceStr = "";
                    return "";
                }
            }
            return res;
        }

        public static string getItmString(XmlNode xnod, int start)
        {
            // Offset 0 returns "" without a walk, and a walk that ends before start also gives "".
            InstanceStr = "";
            if (start == 0)
            {
                return "";
            }
     
            string s = GetItm(xnod, start);
            if (s == "NULL")
            {
                s = "";
            }
            return s;
        }

        //根据标题找节点
        public static XmlNode findItmNode(string nodname, XmlNode xnod)
        {
            XmlNode nod = null;
            if (xnod == null)
                return nod;
            // Only direct children are searched; the first whose Title equals nodname is returned,
            // and null when none does.
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Attributes["Title"] != null && xn.Attributes["Title"].InnerText == nodname)
                {
                    return xn;
                }
            }
            return nod;
        }

        //修改标题值
        public static void SetNodValue(XmlDocument xmdoc, XmlNode currnod, string ItmSel)
        {
            // Once a field has a Value, every walk shows that value instead of "{Title}", so shown
            // offsets after it shift by the difference in length.
            if (currnod.Attributes["Value"] == null)
            {
                XmlAttribute att = xmdoc.CreateAttribute("Value");
                att.Value = ItmSel;
                currnod.Attributes.Append(att);
            }
            else
            {
                currnod.Attributes["Value"].Value = ItmSel;
            }
        }


        public static void SetSel(XmlNode xmnod, int startpost, bool flag, RichTextBox richTextBox1, int PrePos)
        {
            // Paints Gold the field containing startpost and records its range in FocuStPos and
            // FocuLen. Text nodes only advance the offset, and InstanceStr must be empty at the
            // outer call.
            int stindex = 0;
            int enindex = 0;
            foreach (XmlNode xn in xmnod.ChildNodes)
            {
                if (xn.Name == "Segment")
                {
                    SetSel(xn, startpost, flag, richTextBox1, PrePos);
                    continue;
                }
                string s = "";
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        s = xn.Attributes["Value"].InnerText;
                        stindex = InstanceStr.Length;
                        InstanceStr = InstanceStr + s;
                        enindex = InstanceStr.Length;
                        // A valued field is taken when startpost is after its first character and
                        // no later than its end, so a cursor right after the value still selects
                        // it. Example: value "12" at 8 to 10 is selected for startpost 9 or 10,
                        // but not 8.
                        if (startpost > stindex && startpost <= enindex)
                        {
                            //选中并做黄色标记
                            richTextBox1.Select(stindex, enindex - stindex);
                            FocuStPos = stindex;
                            FocuLen = enindex - stindex;
                            if (richTextBox1.SelectionBackColor != System.Drawing.Color.Gold)
                            {
                                richTextBox1.SelectionBackColor = System.Drawing.Color.Gold;
                            }
                        }
                    }
                    else
                    {
                        s = "{" + xn.Attributes["Title"].InnerText + "}";
                        stindex = InstanceStr.Length;
                        InstanceStr = InstanceStr + s;
                        enindex = InstanceStr.Length;
                        // A "{Title}" field needs the cursor strictly inside it: for "{Age}" at 10
                        // to 15, only 11 to 14 select it.
                        if (startpost > stindex && startpost < enindex)
                        {
                            //选中并做黄色标记
                            richTextBox1.Select(stindex, enindex - stindex);
                            FocuStPos = stindex;
                            FocuLen = enindex - stindex;
                            if (richTextBox1.SelectionBackColor != System.Drawing.Color.Gold)
                            {
                                richTextBox1.SelectionBackColor = System.Drawing.Color.Gold;
                            }
                        }
                    }
                    continue;
                }
                s = ReplaceStr(xn.InnerText,true);
                InstanceStr = InstanceStr + s;
            }
        }

        //取得鼠标点击时的焦点位置
        public static void GetSelPos(XmlNode xmnod, int startpost, bool flag, RichTextBox richTextBox1, int PrePos)
        {
            // An empty box has nothing to paint, and no field or flag changes.
            if (richTextBox1.Text.Length == 0)
            {
                return;
            }
            RefFlag = "Y";
            // The back color of the current selection is saved so it can be put back at the caret
            // at the end, and the current selection is turned white.
            Color col = richTextBox1.SelectionBackColor;
            richTextBox1.SelectionBackColor = Color.White;
            // The field painted Gold by the previous call turns GreenYellow before the new field
            // is looked up.
            if (FocuLen != 0)
            {
                richTextBox1.Select(FocuStPos, FocuLen);
                richTextBox1.SelectionBackColor = Color.GreenYellow;
                FocuLen = 0;
                FocuStPos = 0;
            }
            // SetSel measures from InstanceStr as it stands, so InstanceStr must be empty when
            // this method is called.
            SetSel(xmnod, startpost, flag, richTextBox1, PrePos);

            // The selection collapses to the clicked offset, so the painting leaves no text
            // selected.
            richTextBox1.SelectionLength = 0;
            richTextBox1.SelectionStart = startpost;
            richTextBox1.SelectionBackColor = col;
            RefFlag = "N";
        }

        //隐藏鼠标对象背景颜色恢复
        public static void RefreshRich(XmlNode xmnod, int startpost, bool rangeOnly, RichTextBox richTextBox1)
        {

            // Repaints the tree for a cursor at startpost. The field containing the cursor turns
            // Gold, fields starting between RefreshStPos and startpost turn GreenYellow, and text
            // nodes turn white: all of them, or only that range when rangeOnly is true.
            int stindex = 0;
            int enindex = 0;
            // Shown offset of the next node; InstanceStr holds the text before it, Segments too.
            int titleInd = InstanceStr.Length;
            if (richTextBox1.Text.Length == 0)
            {
                return;
            }
            // Each call, nested Segment calls included, starts by zeroing the recorded focus.
            FocuStPos = 0;
            FocuLen = 0;
            RefFlag = "Y";
            foreach (XmlNode xn in xmnod.ChildNodes)
            {
                if (xn.Name == "Segment")
                {
                    RefreshRich(xn, startpost, rangeOnly, richTextBox1);
                    // After a Segment, titleInd is read again from InstanceStr, which now includes
                    // the Segment's text.
                    titleInd = InstanceStr.Length;
                    continue;
                }
                string s = "";
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        s = xn.Attributes["Value"].InnerText;
                        stindex = InstanceStr.Length;
                        InstanceStr = InstanceStr + s;
                        enindex = InstanceStr.Length;
                        // A cursor inside or at the end of the value gives Gold; otherwise a field
                        // starting between RefreshStPos and startpost gets GreenYellow. Example:
                        // RefreshStPos 5, startpost 20 and a value from 8 to 12: 20 is past 12 and
                        // 8 lies within 5 to 20, so the field turns GreenYellow.
                        if (startpost > stindex && startpost <= enindex)
                        {
                            //选中并做黄色标记
                            richTextBox1.Select(stindex, enindex - stindex);
                            FocuStPos = stindex;
                            FocuLen = enindex - stindex;
                            if (richTextBox1.SelectionBackColor != System.Drawing.Color.Gold)
                            {
                                richTextBox1.SelectionBackColor = System.Drawing.Color.Gold;
                            }
                            titleInd = titleInd + s.Length;
                        }
                        else if (titleInd >= RefreshStPos && titleInd <= startpost)
                        {
                            //选中并做绿色标记
                            richTextBox1.Select(titleInd, s.Length);
                            if (richTextBox1.SelectionBackColor != Color.GreenYellow)
                            {
                                richTextBox1.SelectionBackColor = Color.GreenYellow;
                            }
                            titleInd = titleInd + s.Length;
                        }
                        else
                        {
                            titleInd = titleInd + s.Length;
                        }

                    }
                    else
                    {
                        s = "{" + xn.Attributes["Title"].InnerText + "}";
                        stindex = InstanceStr.Length;
                        InstanceStr = InstanceStr + s;
                        enindex = InstanceStr.Length;
                        // As in SetSel, a "{Title}" field is Gold only when the cursor is strictly
                        // inside its braces.
                        if (startpost > stindex && startpost < enindex)
                        {
                            //选中并做黄色标记
                            richTextBox1.Select(stindex, enindex - stindex);
                            FocuStPos = stindex;
                            FocuLen = enindex - stindex;
                            if (richTextBox1.SelectionBackColor != System.Drawing.Color.Gold)
                            {
                                richTextBox1.SelectionBackColor = System.Drawing.Color.Gold;
                            }
                            titleInd = titleInd + s.Length;
                        }
                        else if (titleInd >= RefreshStPos && titleInd <= startpost)
                        {
                            //选中并做绿色标记
                            richTextBox1.Select(titleInd, s.Length);
                            if (richTextBox1.SelectionBackColor != Color.GreenYellow)
                            {
                                richTextBox1.SelectionBackColor = Color.GreenYellow;
                            }
                            titleInd = titleInd + s.Length;
                        }
                        else
                        {
                            titleInd = titleInd + s.Length;
                        }
                    }
                    continue;
                }
                s = ReplaceStr(xn.InnerText,true);
                InstanceStr = InstanceStr + s;
                // With rangeOnly false every text node is repainted white; with true only those
                // between RefreshStPos and the cursor are.
                if ((titleInd >= RefreshStPos && titleInd <= startpost) || rangeOnly == false)
                {
                    richTextBox1.Select(titleInd, s.Length);
                    if (richTextBox1.SelectionBackColor != Color.White)
                    {
                        richTextBox1.SelectionBackColor = Color.White;
                    }
                }
                titleInd = titleInd + s.Length;
            }
            // Once painting is done, the caret returns to startpost with no selection.
            richTextBox1.SelectionLength = 0;
            richTextBox1.SelectionStart = startpost;
            RefFlag = "N";
        }

        ///从当前的字符位置左边搜寻"{"位置，取得节点标题 
        public static int GetStIndex(int startindex, RichTextBox richTextBox1)
        {
            // Counts characters to the left of startindex up to and including the first "{" or
            // "}"; startindex minus the count is that brace's offset. Example: "ab{Age}" with
            // startindex 5 counts "g", "A", "{" for 3, and 5 - 3 = 2. With no brace, the count
            // reaches startindex.
            string st = "";
            int ins = 0;
            // Returns 0 at or past the end of the text; for startindex 0 the loop does not run and
            // the result is also 0.
            if (startindex >= richTextBox1.Text.Length)
            {
                return ins;
            }
            for (int i = startindex - 1; i >= 0; i--)
            {
                st = richTextBox1.Text.Substring(i, 1);
                ins++;
                if (st == "{")
                {
                    break;
                }
                else if (st == "}")
                {
                    return ins;
                }
            }
            return ins;
        }

        //取得节点类型CN/CS/
        public static string findType(string nodname, XmlNode xnod)
        {
            // Depth-first search for a titled node whose Title equals nodname; returns its element
            // name, or "" when none matches.
            if (xnod == null)
                return "";
            string str = "";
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
                        // Only the children of titled nodes are searched, so an element without a
                        // Title is neither matched nor entered.
                        if (xn.ChildNodes.Count != 0)
                        {
                            str = findType(nodname, xn);
                            if (str != "")
                            {
                                return str;
                            }
                        }
                    }
                }
            }
            return str;
        }


        //根据当前位置获取前一个要素节点
        public static string getPreviousNod(XmlNode xmnod, int start)
        {
            // InstanceStr is never cleared here, so it must be empty at the outer call, and it
            // holds the walked text on return. CurrNod is reset at every call, nested ones
            // included.
            CurrNod = null;
            if (start == 0)
            {
                return "";
            }
            foreach (XmlNode xn in xmnod.ChildNodes)
            {
                if (xn.Name == "Segment")
                {
                    // The nested walk answers once its text reaches the cursor; otherwise its text
                    // is already counted in InstanceStr and the walk goes on after the Segment.
                    string res = getPreviousNod(xn, start);
                    if (InstanceStr.Length >= start)
                    {
                        return res;
                    }
                    continue;
                 }
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        InstanceStr = InstanceStr + xn.Attributes["Value"].InnerText;
                        // A value reaching the cursor returns its Title and leaves CurrNod null.
                        if (InstanceStr.Length >= start)
                        {
                            return xn.Attributes["Title"].InnerText;
                        }

                    }
                    else
                    {
                        InstanceStr = InstanceStr + "{" + xn.Attributes["Title"].InnerText + "}";
                        // For a "{Title}" containing the cursor, CurrNod becomes the node just
                        // before it in the same parent. That node may be text, a field or a
                        // Segment, and CurrNod is null when the field comes first.
                        if (InstanceStr.Length > start)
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
                        else if (InstanceStr.Length == start)
                        {

                            return "";
                        }
                    }
                    continue;
                }
                //全是字条
                InstanceStr = InstanceStr + ReplaceStr(xn.InnerText,true);
                // Text reaching the cursor ends the walk with "".
                if (InstanceStr.Length == start)
                {

                    return "";
                }
                if (InstanceStr.Length > start)
                {

                    return "";
                }
            }
            return "";
        }

        //往文档中插入一个节点
        public static void AddItmNod(XmlDocument xmdoc, string name, string text)
        {
            // Appends a field shown as "{text}", with no Value, at the end of the instance; Root
            // and InstanceData are created first when missing.
            if (xmdoc["Root"] == null)
            {
                XmlNode nod = xmdoc.CreateElement("", "Root", "");
                xmdoc.AppendChild(nod);
            }
            if (xmdoc["Root"]["InstanceData"] == null)
            {
                XmlNode xrooto = xmdoc.CreateElement("", "InstanceData", "");
                xmdoc["Root"].AppendChild(xrooto);
            }
            XmlNode xn3 = xmdoc.CreateElement("", name, "");
            XmlAttribute att1 = xmdoc.CreateAttribute("Title");
            att1.Value = text;
            xn3.Attributes.Append(att1);
            xmdoc["Root"]["InstanceData"].AppendChild(xn3);
        }

        //分发时生成节点写				
        public static void InsertNode(XmlDocument xmdoc, XmlNode segnod, bool append)
        {
            if (xmdoc["Root"] == null)
            {
                XmlNode nod = xmdoc.CreateElement("", "Root", "");
                xmdoc.AppendChild(nod);
            }
            if (xmdoc["Root"]["InstanceData"] == null)
            {
                XmlNode xrooto = xmdoc.CreateElement("", "InstanceData", "");
                xmdoc["Root"].AppendChild(xrooto);
            }

            // With append true, segnod goes after the existing children. Otherwise all content of
            // InstanceData, attributes included, is removed first. segnod must belong to xmdoc, or
            // AppendChild throws.
            if (append == true)
            {//插入一个节点
                xmdoc["Root"]["InstanceData"].AppendChild(segnod);
            }
            else
            {
                //删除原来的节点
                xmdoc["Root"]["InstanceData"].RemoveAll();
                xmdoc["Root"]["InstanceData"].AppendChild(segnod);

            }
        }

        //根与节点的名字取得节点
        public static XmlNode GetNode(string nodname, XmlNode xnod)
        {
            // Depth-first, pre-order search by element name at any depth: a node is tested before
            // its children, and its children before its later siblings. Returns null when nothing
            // matches or xnod is null.
            XmlNode nod = null;
            if (xnod == null)
                return nod;
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Name == nodname)
                {
                    return xn;
                }
                else
                {
                    if (xn.ChildNodes.Count != 0)
                    {
                        nod = GetNode(nodname, xn);
                        if (nod != null)
                        {
                            return nod;
                        }
                    }
                }
            }
            return nod;
        }

        //取得节点
        public static XmlNode findNode(string nodname, XmlNode xnod)
        {
            // Searches the same way as GetNode: the first element with this name at any depth in
            // pre-order, or null.
            XmlNode nod = null;
            if (xnod == null)
                return nod;
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Name == nodname)
                {
                    return xn;
                }
                else
                {
                    if (xn.ChildNodes.Count != 0)
                    {
                        nod = findNode(nodname, xn);
                        if (nod != null)
                        {
                            return nod;
                        }
                    }
                }
            }
            return nod;
        }

        //将词条中的内容赋值出来。
        public static void SetItmStr(TextBox txt, XmlNode xnod)
        {
            int index = 0;
            // A null node leaves the box unchanged.
            if (xnod == null)
            {
                return;
            }
            // Builds one line per child, in document order, from each child's InnerText; for an
            // Itms list written by AddItm this restores the non-empty lines.
            string[] lines = new string[xnod.ChildNodes.Count];
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                lines[index] = xn.InnerText;
                index++;
            }
            txt.Lines = lines;
        }

        public static bool RemoveItm(XmlDocument xmdoc, XmlNode xmnod, int start, string nodname, string typ, RichTextBox richTextBox1)
        {
            // Deletes one thing at the cursor, chosen by typ, and returns true after the first
            // change. "Value" and "free" work like Backspace on a value or a text node, and "nod"
            // removes a "{Title}" field named nodname. False means nothing changed.
            int sel_ins = 0;
            foreach (XmlNode xn in xmnod.ChildNodes)
            {
                if (xn.Name == "Segment")
                {
                    // A removal inside the Segment ends the whole walk, as Save does.
                    if (RemoveItm(xmdoc, xn, start, nodname, typ, richTextBox1))
                    {
                        return true;
                    }
                    continue;
                }
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        InstanceStr = InstanceStr + xn.Attributes["Value"].InnerText;
                            // Backspace in a value: the character just before the cursor is
                            // removed, and a field whose value becomes empty is removed entirely.
                            // Only names with S or N are edited here, and only when the value
                            // starts before the cursor.
                            if (typ == "Value" && InstanceStr.Length >= start && InstanceStr.Length - xn.Attributes["Value"].InnerText.Length < start && (xn.Name.IndexOf("S") != -1 || xn.Name.IndexOf("N") != -1))
                            {
                                // Example: value "123" ending at offset 10 with start 9 gives
                                // endlen 1 and insp 2; "12" becomes "1", leaving "13".
                                string str = xn.Attributes["Value"].InnerText;
                                int endlen = InstanceStr.Length - start;
                                int insp = str.Length - endlen;
                                string s = str.Substring(0, insp);
                                // Remove(insp - 1) drops the last kept character.
                                s = s.Remove(insp - 1);
                                string en = str.Substring(insp, endlen);
                                xn.Attributes["Value"].InnerText = s + en;
                                if (xn.Attributes["Value"].InnerText == "")
                                {
                                    xmnod.RemoveChild(xn);
                                }
                                InstanceStr = "";
                                return true;
                            }
                    }
                    else
                    {
                        // The named field must share a Segment with CurrNod, which must be set
                        // beforehand.
                        if (typ == "nod" && xn.Name == nodname && SameSegment(CurrNod, xn))
                        {
                            xmnod.RemoveChild(xn);
                            // The field's start offset is taken before its "{Title}" is added.
                            // After the rich text box is rebuilt from InstanceData, the caret
                            // lands where the field was.
                            sel_ins = InstanceStr.Length;
                            SetRichPos(xmdoc["Root"]["InstanceData"], sel_ins, richTextBox1);
                            InstanceStr = "";
                            return true;
                        }
                        InstanceStr = InstanceStr + "{" + xn.Attributes["Title"].InnerText + "}";
                    }
                    continue;
                }
                //全是字条，删除第一个匹配的位置
                string s1 = ReplaceStr(xn.InnerText,true);
                InstanceStr = InstanceStr + s1;
                // Backspace in text: the character before the cursor is removed and an emptied
                // text node is dropped. A node that starts at the cursor has none to lose.
                if (typ == "free" && InstanceStr.Length >= start && InstanceStr.Length - s1.Length < start)
                {
                    string curss = richTextBox1.Text.Substring(start-1 , 1);
                    string str = s1;
                    // Example: "abcd" from 10 to 14 with start 12 gives endlen 2 and insp 2; "ab"
                    // becomes "a", leaving "acd".
                    int endlen = InstanceStr.Length - start;
                    int insp = s1.Length - endlen;
                    string s2 = str.Substring(0, insp);
                    s2 = s2.Remove(insp - 1);
                    string en = s1.Substring(insp, endlen);
                    s1 = s2 + en;
                    xn.InnerText = ReplaceStr(s1,false);
                    if (xn.InnerText == "")
                    {
                        xmnod.RemoveChild(xn);
                    }
                    InstanceStr = "";
                    return true;
                }
            }
            return false;
        }

        public static void RemoveItmXml(XmlDocument xmdoc, XmlNode xmnod, int start, string nodname, string typ, RichTextBox richTextBox1)
        {
            // Starts the walk with empty text; the true or false result is not passed on.
            InstanceStr = "";
            RemoveItm(xmdoc, xmnod, start, nodname, typ, richTextBox1);
        }


        //取得节点中的字符串。
        public static void SetTxtStr(XmlNode xmnod)
        {
            // Builds InstanceStr from the stored text. Text nodes are added raw with their
            // markers, and callers convert the whole string afterwards.
            foreach (XmlNode xn in xmnod.ChildNodes)
            {
                if (xn.Name == "Segment")
                {
                    SetTxtStr(xn);
                    continue;
                }
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        InstanceStr = InstanceStr + xn.Attributes["Value"].InnerText;
                    }
                    else
                    {
                        InstanceStr = InstanceStr + "{" + xn.Attributes["Title"].InnerText + "}";
                    }
                    continue;
                }
                InstanceStr = InstanceStr + xn.InnerText;
            }
        }
        
        //定位richtextbox的位置            
        public static void SetRichPos(XmlNode xmnod, int start, RichTextBox richTextBox1)
        {
            // Rebuilds the box from the whole tree, places the caret at start and repaints.
            // InstanceStr is cleared just before RefreshRich, so its counting starts at 0.
            InstanceStr = "";
            SetTxtStr(xmnod);
            // Assigning Text clears all earlier coloring, so RefreshRich repaints with rangeOnly
            // false and every text node turns white.
            richTextBox1.Text = ReplaceStr(InstanceStr,true) ;
            InstanceStr = "";
            richTextBox1.SelectionStart = start;
            RefreshRich(xmnod, start, false, richTextBox1);
        }

        //取得目标节点比较字符串。	
        public static int GetXmlStr(XmlNode xnod, RichTextBox richTextBox1, XmlNode currnod)
        {
            // Rebuilds the box text from xnod and puts the caret after the value of the field
            // matching currnod, or at 0 when none matches; that offset is also returned.
            InstanceStr = "";
            int ind = 0;
            ind = GetXml(xnod, richTextBox1, currnod, ind);
            richTextBox1.Text = ReplaceStr(InstanceStr,true);
            richTextBox1.SelectionStart = ind;
            return ind;
        }

        //定位检验状态
        public static int GetXml(XmlNode xnod, RichTextBox richTextBox1, XmlNode currnod, int start)
        {
            foreach (XmlNode xn in xnod.ChildNodes)
            {
                if (xn.Name == "Segment")
                {
                    start = GetXml(xn, richTextBox1, currnod, start);
                    continue;
                }
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        InstanceStr = InstanceStr + xn.Attributes["Value"].InnerText;
                        // Only valued fields with currnod's name in the same Segment match, and a
                        // later match replaces an earlier one. currnod must be non-null and have a
                        // parent.
                        if ((currnod.Name == xn.Name) && SameSegment(currnod, xn))
                        {
                            // The offset is taken on the shown text, so each raw marker counts as
                            // one character. Example: text "a&nbsp;" followed by value "12" shows
                            // as "a 12", giving offset 4.
                            start =ReplaceStr(InstanceStr,true).Length;
                        }
                    }
                    else
                    {
                        InstanceStr = InstanceStr + "{" + xn.Attributes["Title"].InnerText + "}";
                    }
                    continue;
                }
                InstanceStr = InstanceStr + xn.InnerText;
            }
            return start;
        }

        //两节点是否是同一个节点
        public static bool SameSegment(XmlNode currnod, XmlNode itm)
        {
            // Returns true when currnod's parent is not a Segment, whatever itm is. Otherwise
            // itm's parent must also be a Segment with the same Title value, so Segments are
            // compared by Title and not by identity. currnod needs a parent, and such Segments
            // need a Title attribute.
            bool same = false;
            if (currnod.ParentNode.Name == "Segment")
            {
                if (itm.ParentNode.Name == "Segment" && currnod.ParentNode.Attributes["Title"].Value == itm.ParentNode.Attributes["Title"].Value)
                {
                    same = true;
                }
            }
            else
            {
                same = true;
            }

            return same;
        }

        
        //取得节点中的字符串。
        public static void GetStr(XmlNode xnod, XmlNode currnod, ref int start)
        {
            // Works like GetXml, but matches a "{Title}" field with currnod's name, and matches
            // nothing when currnod is null or FreeText. start becomes the shown offset after the
            // last match's closing brace and otherwise keeps the caller's value. Segment
            // membership is not checked.
            foreach (XmlNode xn in xnod.ChildNodes)
            {
               
                if (xn.Name == "Segment")
                {
                    GetStr(xn, currnod ,ref start);
                    continue;
                }
                if (xn.Attributes["Title"] != null)
                {
                    if (xn.Attributes["Value"] != null)
                    {
                        InstanceStr = InstanceStr + xn.Attributes["Value"].InnerText;
                    }
                    else
                    {
                        InstanceStr = InstanceStr + "{" + xn.Attributes["Title"].InnerText + "}";
                        if (currnod != null)
                        {
                            if (currnod.Name != "FreeText")
                            {
                                if (xn.Name == currnod.Name)
                                {
                                    // Text nodes are added raw, so the offset is measured on the
                                    // shown text, as GetXml does.
                                    start = ReplaceStr(InstanceStr,true).Length;
                                }
                            }
                        }
                    }
                    continue;
                }
                InstanceStr = InstanceStr + xn.InnerText;
            }
        }

        //定位richtextbox的位置            
        public static void SetXmlTxt(XmlNode xnod, int start, RichTextBox richTextBox1, XmlNode currnod)
        {
            InstanceStr = "";
            GetStr(xnod, currnod, ref start);
            // An empty instance leaves the box untouched.
            if (InstanceStr == "")
            {
                return;
            }
            string tet = ReplaceStr(InstanceStr,true);
            InstanceStr = "";
            // A start of 0, whether passed in or left because nothing matched, puts the caret at
            // the end of the text.
            if (start == 0)
            {
                start = tet.Length;
            }
            richTextBox1.Text = tet;
            richTextBox1.SelectionStart = start;

        }

    }
}
