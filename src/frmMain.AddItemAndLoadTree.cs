/*
 * Adds entries to the XML documents behind the template and knowledge-base trees, and rebuilds
 * those tree controls from that XML. makewsubxml appends a folder or item element under a named
 * node and picks the first numbered name that findNode does not find. menumodnod_Click runs the
 * add flow: it opens a dialog and waits for the tree's lock flag to clear, then sets it. It
 * reloads the stored XML, adds the entry through newItem2, saves it, clears the flag, may save a
 * template body for version nodes, and refills the tree. addnod and addnodwithdel refill a tree
 * recursively through the shared fields CurrNode, i, count, treeNodes and treenod1, so the callers
 * shown reset CurrNode and i first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Security.Cryptography;


using Crownwood.DotNetMagic.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Newtonsoft.Json.Serialization;
using Newtonsoft.Json;
using NurEmrMaintain.DAO;
using System.Web;
using System.Web.Services.Protocols;
using System.Web.Services.Description;
using Grid = SourceGrid.Grid;
using DevAge.Windows.Forms;
using Newtonsoft.Json.Converters;
using SourceGrid.Cells.Editors;
using System.Linq;
namespace NurEmrMaintain
{	
	public partial class frmMain : DotNetMagicForm
	{
		/// <summary>
		/// Appends a new child element under the node named fcname. With flag "itm" and a found
		/// parent, the child is named "itm" plus a number. Otherwise it is named from the parent's
		/// name with "NOD" replaced by "fold", and focstring receives that name. Both kinds carry
		/// Title and a RelName made of relname and txt joined by a dot, so "A" and "b" give "A.b".
		/// </summary>
		private void makewsubxml(string fcname,string title,string relname,string txt,XmlDocument xmldoc,string flag,string leftext,ref string focstring)
		{
			XmlNode findFc = findNode(fcname,xmldoc["ROOT"]);
			if (findFc != null && flag == "itm")
			{
				// The first candidate is the parent's child count plus one. While findNode,
				// searching from ROOT, still finds the name, the loop counts upward. Example: a
				// parent with 2 children tries itm3, then itm4 if itm3 exists, and so on.
				int count = findFc.ChildNodes.Count + 1;
				string nexstring = flag + count;
				XmlNode childfc = findNode(nexstring, xmldoc["ROOT"]);
				if (childfc != null)
				{
					XmlNode childfcnext = null;
					int tempcount = count;
					do
					{
						tempcount=tempcount+1;
						nexstring = flag + tempcount;
						childfcnext = findNode(nexstring, xmldoc["ROOT"]);
					} while (childfcnext != null);
				}

				string itmS = nexstring;

				XmlNode nod4 = xmldoc.CreateElement("", itmS, "");
				XmlAttribute att = xmldoc.CreateAttribute("Title");
				att.Value = title;
				nod4.Attributes.Append(att);

				XmlAttribute att1 = xmldoc.CreateAttribute("RelName");
				att1.Value = relname+"."+txt;
				nod4.Attributes.Append(att1);

				findFc.AppendChild(nod4);
				// The item path returns here, so the ROOT skeleton below is only built for
				// folders, or for an item whose parent was not found.
				return;
			}

			int count2=0;
			string newname = flag;
			// If there is no parent, the name is flag plus 1 (for example "fold1" when flag is
			// "fold") and focstring keeps the caller's value.
			if (findFc == null)
			{
				count2 = 1;
				newname = flag + 1;
			}
			else
			{
				count2 = findFc.ChildNodes.Count + 1;
				// The candidate is the parent's name plus the next number. Under "NOD" with 2
				// children it is "NOD3", stored as "fold3". Under "fold3" with 1 child it is
				// "fold32".
				string nexstring = findFc.Name + count2;
				// Looked up under the name the folder gets below, where "NOD" becomes "fold".
				XmlNode childfc = findNode(nexstring.Replace("NOD", "fold"), xmldoc["ROOT"]);
				if (childfc != null)
				{
					XmlNode childfcnext = null;
					int tempcount = count2;
					do
					{
						tempcount=tempcount+1;
						nexstring = findFc.Name + tempcount;
						childfcnext = findNode(nexstring.Replace("NOD", "fold"), xmldoc["ROOT"]);
					} while (childfcnext != null);
				}

				newname = nexstring;
				newname = newname.Replace("NOD", "fold");

				focstring = newname;
			}

			//ROOT菜单还没建立的话
			if (xmldoc["ROOT"] == null)
			{
				// Builds the skeleton: ROOT carrying relname as RelName, with one NOD child titled
				// leftext, which then becomes the parent of the new element.
				XmlNode nodRoot = xmldoc.CreateElement("", "ROOT", "");
				XmlAttribute attflg = xmldoc.CreateAttribute("RelName");
				attflg.Value = relname;
				nodRoot.Attributes.Append(attflg);
				xmldoc.AppendChild(nodRoot);

				XmlNode nod0 = xmldoc.CreateElement("", "NOD", "");
				XmlAttribute att0 = xmldoc.CreateAttribute("Title");
				att0.Value = leftext;
				nod0.Attributes.Append(att0);
				xmldoc["ROOT"].AppendChild(nod0);

				findFc = xmldoc["ROOT"]["NOD"];
			}

			XmlNode nod = xmldoc.CreateElement("", newname, "");

			XmlAttribute att2 = xmldoc.CreateAttribute("Title");
			att2.Value = title;
			nod.Attributes.Append(att2);
			XmlAttribute att3 = xmldoc.CreateAttribute("RelName");
			att3.Value = relname+"."+txt;
			nod.Attributes.Append(att3);

			findFc.AppendChild(nod);
		}
		/// <summary>
		/// Marks a code as opened through LockEmrSub, tagged with IPText and this window's handle,
		/// and records it in OpenedEmrCodes. Repeated calls for the same name call LockEmrSub again
		/// but keep a single list entry.
		/// </summary>
		private void lockcode(string name)
		{
			NurEmrMaintainDAO.LockEmrSub(name,IPText,this.Handle.ToString());
            if (!OpenedEmrCodes.Contains(name))
            {
                OpenedEmrCodes.Add(name);
            }
		}
		/// <summary>
		/// Adds a child under the focused node of the active tree. KnowledgeStock uses its own
		/// dialog and path. The other trees go through frmNewItm, and its result picks the branch:
		/// OK adds the entry and may save a copied template body, Yes adds the entry and may save a
		/// body built from prndoc, Cancel returns, and any other result does nothing.
		/// </summary>
		private void menumodnod_Click(object sender, System.EventArgs e)
		{
			// The active docked content is cast to TreeControl, and its Name selects which stored
			// XML stream is edited.
			TreeControl tc = (TreeControl)wc.CurrentContent.Control;
            if (tc.Name == "KnowledgeStock") 
            {
				string nodeKey = tc.FocusNode.Key.ToString();
				// Keys containing "itm" are leaf items, so new entries are only accepted under
				// folders.
				if(nodeKey.IndexOf("itm")>-1)
				{
					  MessageBox.Show("请选择目录后再增加子项!");
					  return ;
				}
                frmknowitm frm = new frmknowitm ();
				Comm.formset(frm);
				
				frm.username = frmLog.LogoUser;
				frm.locid = frmLog.LogoLoc;
				frm.focname = nodeKey;
				frm.locdesc = frmLog.LogoLocDesc;
				DialogResult resu = frm.ShowDialog();
				if (resu == DialogResult.OK ) 
				{
					// The dialog's code and name go into the form fields ItemCode and ItemName;
					// ItemCode is registered through lockcode below.
					ItemCode = frm.ItemCode;
					ItemName = frm.ItemName;

					 ///改为在程序里面添加子节点
					string strxml = NurEmrMaintainDAO.GetGenStream("KnowledgeStock");
					XmlDocument xmdoc1 = new XmlDocument();
					// The resolver is cleared before parsing so that external entities or DTDs
					// named in the stored text are not fetched.
					xmdoc1.XmlResolver = null;
					xmdoc1.LoadXml(strxml);
					
                    // This path reads, adds and saves without the lock-flag wait used in the
                    // frmNewItm branch, and only writes "0" afterwards.
                    newItem2("itm", tc, 6, xmdoc1);
					Saveml(tc.Name,xmdoc1.OuterXml);
					NurEmrMaintainDAO.LockNurEmr(tc.Name,"0");
					// Both the tree name and the new item code are registered as opened codes.
					lockcode(tc.Name);
					lockcode(ItemCode);
					//然后加载
					string roottitle  = "";
					if (tc.Name == "KnowledgeStock")
					{
						roottitle = "知识库";
					}
					// The tree is rebuilt from the updated document. CurrNode becomes a fresh root
					// keyed "NOD" with image 3, i is reset to 0, and addnod2 walks from ROOT/NOD
					// with nodeKey passed by reference.
					tc.Nodes.Clear();
				 
					CurrNode = new Node();
					CurrNode.Key = "NOD";
					CurrNode.Text = roottitle;
					CurrNode.Image = imageList.Images[3];
					CurrNode.ImageIndex = 3;
					i = 0;
					addnod2(xmdoc1["ROOT"]["NOD"],tc,ref nodeKey);
					tc.Expand();
					// When the focus ends on a key containing "ver", createNewAndSave is run for
					// this tree.
					if (tc.FocusNode.Key.ToString().IndexOf("ver") > -1)
					{
						createNewAndSave(tc);
						
					}
				}
                
				return;
            }
            //界面模板文件处理
			frmNewItm frm1 = new frmNewItm();
			Comm.formset(frm1);
			// bfdoc first takes the cached document for the tree, but after OK or Yes it is
			// replaced by a fresh load from the database.
			XmlDocument bfdoc = new XmlDocument();

            // Sets the cached document and the dialog type for the tree being edited.
            // frmNewItm.conStr is static and is cleared here for every tree; a non-empty value
            // later means the user chose a template type in the dialog.
            if (tc.Name == "WinTmp")
            {
                bfdoc = xmdoc;
                frmNewItm.conStr = "";
                
			ItemName = "";
			// ItemName is cleared above so getParentStr builds it afresh for the focused node, and
			// the result goes to the dialog as winstr.
			getParentStr(tc.FocusNode);
			// When the focused key is found in the cached document, the dialog also receives that
			// XML node as focusnod; otherwise only winstr and the type are set.
			XmlNode tempnod = ClsXml.findNode2(tc.FocusNode.Key.ToString(), xmdoc["ROOT"]["NOD"]);
                if (tempnod != null)
                {

                    frm1.focusnod = tempnod;
                    frm1.winstr = ItemName;
                    frm1.typ = "Win";
                }
                else
                {
                    frm1.winstr = ItemName;
                    frm1.typ = "Win";
                }

            }
            if (tc.Name == "PrnReport")
            {
                bfdoc = xmprndoc;
                frm1.typ = "Prn";
			  frmNewItm.conStr = "";
            }
            if (tc.Name == "KnowledgeStock")
            {
                bfdoc = doc;
                frm1.typ = "Know";
                frmNewItm.conStr = "";
            }
			DialogResult result = frm1.ShowDialog();

			if (result == DialogResult.OK)
			{
				//锁定为自动加点
				float nowTime;
				float elapsed;
                // Times are seconds since midnight, and the loop polls getlockstate until it
                // returns something other than "1". Convert.ToInt32 rounds elapsed/waitime to the
                // nearest whole number, half to even. Once that is at least 1, the user is asked
                // on each poll whether to force the unlock. With waitime 10, 5 seconds gives 0.5,
                // which rounds to 0; 6 seconds gives 0.6, which rounds to 1.
                float startTime = (DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second);
                string lockState = "1";
                
                do
                {
                    lockState = NurEmrMaintainDAO.getlockstate(tc.Name);
                    nowTime = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
                    elapsed =  nowTime -startTime;
                    int waitRatio = Convert.ToInt32(elapsed / waitime);
                    if (lockState == "1" && waitRatio > 0)
                    {
                        if (MessageBox.Show("已经等待" + elapsed + "秒，是否强制解锁?", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                        {
							NurEmrMaintainDAO.LockNurEmr(tc.Name,"0");
							lockcode(tc.Name);
						}
					}
				} while (lockState == "1" );
				//在写入数据库前，先从数据库可以找到
                NurEmrMaintainDAO.LockNurEmr(tc.Name, "1");
				// The flag was set to "1" just above, and each return in this branch writes "0"
				// back first, including the error and duplicate exits.
				string focusstr = tc.FocusNode.Key.ToString(); 
				try
				{



				// The XML is reloaded from the database while the flag is set, so the entry is
				// added to the latest stored version and not to the cached copy.
				string strxml = NurEmrMaintainDAO.GetGenStream(tc.Name);
				bfdoc = new XmlDocument();
				bfdoc.XmlResolver = null;
				bfdoc.LoadXml(strxml);
				////先判断一下是否有重复
				if (tc.Name == "KnowledgeStock")
				{
					// The duplicate check runs only when the focused key exists in the reloaded
					// document; a result of 1 from ifhaveinnod is reported as a duplicate
					// ItemCode.
					XmlNode nodeexiste = ClsXml.findNode2(focusstr, bfdoc["ROOT"]["NOD"]);
					if (nodeexiste != null)
					{
						int onecount = ifhaveinnod(bfdoc,ItemCode);
						if (onecount == 1)
						{
							MessageBox.Show("关键字(" + ItemCode + ")有重复，请更换！");
							NurEmrMaintainDAO.LockNurEmr(tc.Name,"0");
							return;
						}
					}

				}
				}
				catch(Exception)
				{
					MessageBox.Show("获取："+tc.Name+"模板信息出错");
					NurEmrMaintainDAO.LockNurEmr(tc.Name,"0");
					return;
				}
				//先判断是不是复制出来的
				if (frmNewItm.conStr != "")
				{
					// A non-empty conStr holds the template to copy: a file name under
					// Comm.CurrPath, or "WP" for the in-memory prndoc.
					String copid = frmNewItm.conStr;
					newItem2("itm", tc, 6, bfdoc);
                    Saveml(tc.Name, bfdoc.OuterXml);
					NurEmrMaintainDAO.LockNurEmr(tc.Name,"0");
					// Only version nodes (keys starting with "ver") get a body saved. Other nodes
					// return here, after the tree XML is saved but without the tree being
					// reloaded.
					if (tc.FocusNode.Key.ToString().Substring(0,3) != "ver")
					{
						return;
					}
					ItemName = "";
					getParentStr(tc.FocusNode);
					// onlystring, the tree name followed by ItemName, identifies the saved body
					// and is the default codeFlag.
					string onlystring = tc.Name + ItemName; 
					if (copid != "WP")
					{
						// Loads the template file into the shared doc field, replacing its
						// previous contents.
						string strXMLPath=Comm.CurrPath+"\\"+copid+".xml";    
						doc.XmlResolver = null;
						doc.Load(strXMLPath);
						string codeFlag = onlystring;
						// codeFlag and ComFlag start as onlystring and "N" and are replaced by
						// MetaData attributes when present. A non-empty ItemCode then overrides
						// codeFlag and becomes the RelName.
						string ComFlag = "N";
						if (doc["Root"]["MetaData"].Attributes["RelName"] != null)
							codeFlag = doc["Root"]["MetaData"].Attributes["RelName"].Value;
						if (doc["Root"]["MetaData"].Attributes["ComFlag"] != null)
							ComFlag = doc["Root"]["MetaData"].Attributes["ComFlag"].Value;
						if (ItemCode != "")
						{
							codeFlag = ItemCode;
							doc["Root"]["MetaData"].SetAttribute("RelName", ItemCode);
						}
						else
						{
							// Without an ItemCode, the first four characters of ItemName are added
							// to RelName, so ItemName needs at least four characters here.
							doc["Root"]["MetaData"].Attributes["RelName"].Value = doc["Root"]["MetaData"].Attributes["RelName"].Value + ItemName.Substring(0,4);
						}
						
						string strbody = doc.OuterXml ;	
						// The header has seven fields joined by "#*^": onlystring, three empty
						// fields, the parent node's text, codeFlag and ComFlag.
						string resStr = onlystring+"#*^"+"#*^"+"#*^"+tc.FocusNode.Parent.Text+"#*^"+codeFlag+"#*^"+ComFlag;
					
						DataComm.SaveEmrSub(resStr,strbody);						
					}
					else
					{

						string codeFlag = onlystring;
						string ComFlag = "N";
						if (prndoc["Root"]["MetaData"].Attributes["RelName"] != null)
							codeFlag = prndoc["Root"]["MetaData"].Attributes["RelName"].Value;
						if (prndoc["Root"]["MetaData"].Attributes["ComFlag"] != null)
							ComFlag = prndoc["Root"]["MetaData"].Attributes["ComFlag"].Value;
						if(ItemCode !="")
						{
							codeFlag = ItemCode;
							// XmlAttributeCollection.Append replaces an attribute of the same
							// name, so ComFlag and Link become empty and RelName becomes ItemCode.
							// The ComFlag sent in resStr is still the value read above.
							XmlAttribute addComflag = prndoc.CreateAttribute("ComFlag");									
							prndoc["Root"]["MetaData"].Attributes.Append(addComflag);
							addComflag.Value = "";
															
							XmlAttribute addLink   = prndoc.CreateAttribute("Link");									
							prndoc["Root"]["MetaData"].Attributes.Append(addLink);
							addLink.Value = "";
															
							XmlAttribute addRelName	 = prndoc.CreateAttribute("RelName");									
							prndoc["Root"]["MetaData"].Attributes.Append(addRelName);
							addRelName.Value = ItemCode;
						
						}
						else
						{
							prndoc["Root"]["MetaData"].Attributes["RelName"].Value = prndoc["Root"]["MetaData"].Attributes["RelName"].Value + ItemName.Substring(0,4);
						}
						
						// IDNO in InstanceData is incremented and written back into prndoc before
						// it is serialised, so each save carries the next number.
						int idno = Convert.ToInt32(prndoc["Root"]["InstanceData"].Attributes["IDNO"].Value) + 1;
						
						prndoc["Root"]["InstanceData"].Attributes["IDNO"].Value = idno + "";

						string strbody = prndoc.OuterXml ;	
						string resStr = onlystring + "#*^" + "#*^" + "#*^" + tc.FocusNode.Parent.Text + "#*^" + codeFlag + "#*^" + ComFlag;
						string saveret;
                        try
                        {
                            saveret = DataComm.SaveEmrSub(resStr, strbody);
                            // Any result other than "0" is shown to the user as a message.
                            if (saveret != "0")
                            {
                                MessageBox.Show(saveret);
                            }
                        }
                        catch (Exception err)
                        {
                            // If saving throws, "0" is written again, the tree name is
                            // re-registered and the error is shown.
                            NurEmrMaintainDAO.LockNurEmr(tc.Name, "0");
                            lockcode(tc.Name);
                            MessageBox.Show(err.Message);
                        }
					
					}
				}
				else
				{
                    
					//但也得更新界面
					newItem2("itm",tc, 6, bfdoc);
					// A plain new entry only updates and saves the tree XML, then clears the flag
					// and registers the tree name.
					Saveml(tc.Name,bfdoc.OuterXml);
					NurEmrMaintainDAO.LockNurEmr(tc.Name,"0");
					lockcode(tc.Name);
				}
				//然后加载

				string roottitle  = "";
				// Each tree type gets its own root caption before the tree is rebuilt from bfdoc,
				// with focusstr passed by reference to addnod2.
				if (tc.Name == "WinTmp")
				{
					roottitle = "界面模板";
				}
                if (tc.Name == "KnowledgeStock")
                {
                    roottitle = "知识库";
                }
                if (tc.Name == "PrnReport")
                {
                    roottitle = "打印模板";
                }
				tc.Nodes.Clear();
				 
				CurrNode = new Node();
				CurrNode.Key = "NOD";
				CurrNode.Text = roottitle;
				CurrNode.Image = imageList.Images[3];
				CurrNode.ImageIndex = 3;
				i = 0;
				addnod2(bfdoc["ROOT"]["NOD"],tc,ref focusstr);
				tc.Expand();
				if (tc.FocusNode.Key.ToString().IndexOf("ver") > -1)
				{
					createNewAndSave(tc);
					
				}
				return;
			}
			//取消模块时
			if (result == DialogResult.Cancel )
			{
				// Cancel leaves everything unchanged; no flag has been set at this point.
				return;
			}
			// Yes adds the tree entry and, for version nodes, saves a body built from prndoc.
			// Every path in the body returns, so it runs at most once.
			while (result == DialogResult.Yes )
			{
				//只有写入数据库的信息
				//锁定为自动加点
                float nowTime;
                float elapsed;
                float startTime = (DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second); 
                string lockState = "1";

                // Same polling and forced-unlock prompt as in the OK branch, ending when the flag
                // is no longer "1".
                do
                {
                    lockState = NurEmrMaintainDAO.getlockstate(tc.Name);
                    nowTime = DateTime.Now.Hour * 3600 + DateTime.Now.Minute * 60 + DateTime.Now.Second;
                    elapsed = nowTime - startTime;
                    int waitRatio = Convert.ToInt32(elapsed / waitime);
                    if (lockState == "1" && waitRatio > 0 )
                    {
                        if (MessageBox.Show("已经等待" + elapsed + "秒，是否强制解锁?", "再确认一下", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.OK)
                        {
							NurEmrMaintainDAO.LockNurEmr(tc.Name,"0");
							lockcode(tc.Name);
						}
					}
				} while (lockState == "1");
				//在写入数据库前，先从数据库可以找到
                NurEmrMaintainDAO.LockNurEmr(tc.Name, "1");
				string focusstr = tc.FocusNode.Key.ToString();

				try
				{
				
				string strxml = NurEmrMaintainDAO.GetGenStream(tc.Name);
				bfdoc = new XmlDocument();
				bfdoc.XmlResolver = null;
				bfdoc.LoadXml(strxml);
				}
				catch(Exception)
				{
					MessageBox.Show("获取："+tc.Name+"模板信息出错");
					NurEmrMaintainDAO.LockNurEmr(tc.Name,"0");
					return;
				}
				//更新界面信息
				newItem2("itm",tc, 6, bfdoc);
				Saveml(tc.Name,bfdoc.OuterXml);
				NurEmrMaintainDAO.LockNurEmr(tc.Name,"0");
				lockcode(tc.Name);
				if (tc.FocusNode.Key.ToString().Substring(0,3) != "ver")
				{
                    return;
                }
				//写入到按照一个OpenEMR中去
				ItemName = "";
				getParentStr(tc.FocusNode);
				string onlystring = tc.Name + ItemName; 
				// Same MetaData handling as the "WP" copy path: defaults, overrides from
				// attributes or ItemCode, and the IDNO increment on prndoc.
				string codeFlag = onlystring;
				string ComFlag = "N";
				if (prndoc["Root"]["MetaData"].Attributes["RelName"] != null)
					codeFlag = prndoc["Root"]["MetaData"].Attributes["RelName"].Value;
				if (prndoc["Root"]["MetaData"].Attributes["ComFlag"] != null)
					ComFlag = prndoc["Root"]["MetaData"].Attributes["ComFlag"].Value;
				if(ItemCode !="")
				{
					codeFlag = ItemCode;
					XmlAttribute addComflag = prndoc.CreateAttribute("ComFlag");									
					prndoc["Root"]["MetaData"].Attributes.Append(addComflag);
					addComflag.Value = "";
								
					XmlAttribute addLink   = prndoc.CreateAttribute("Link");									
					prndoc["Root"]["MetaData"].Attributes.Append(addLink);
					addLink.Value = "";
								
					XmlAttribute addRelName	 = prndoc.CreateAttribute("RelName");									
					prndoc["Root"]["MetaData"].Attributes.Append(addRelName);
					addRelName.Value = ItemCode;
					
				}
				else
				{
					prndoc["Root"]["MetaData"].Attributes["RelName"].Value = prndoc["Root"]["MetaData"].Attributes["RelName"].Value + ItemName.Substring(0,4);
				}
				
				
				
				
				int idno = Convert.ToInt32(prndoc["Root"]["InstanceData"].Attributes["IDNO"].Value) + 1;
				
				
				prndoc["Root"]["InstanceData"].Attributes["IDNO"].Value = idno + "";

				
				string strbody = prndoc.OuterXml ;	

				string resStr = onlystring + "#*^" + "#*^" + "#*^" + tc.FocusNode.Parent.Text + "#*^" + codeFlag + "#*^" + ComFlag;
				// Here a save failure only shows the message, because the flag was already cleared
				// to "0" above.
				try
                {
					string saveret = DataComm.SaveEmrSub(resStr,strbody);						
					if (saveret != "0") 
					{
						MessageBox.Show(saveret);
					}
				}
				catch(Exception err)
                {
                    MessageBox.Show(err.Message);
				}

                //然后加载界面

				tc.Nodes.Clear();
				 
				CurrNode = new Node();
				CurrNode.Key = "NOD";
				// Only two captions are used: any tree not named WinTmp gets the print-template
				// caption.
				CurrNode.Text = tc.Name == "WinTmp" ? "界面模板" : "打印模板";
				CurrNode.Image = imageList.Images[3];
				CurrNode.ImageIndex = 3;
				i = 0;
				addnod2(bfdoc["ROOT"]["NOD"],tc,ref focusstr);
				tc.Expand();
				if (tc.FocusNode.Key.ToString().IndexOf("ver") > -1)
				{
					createNewAndSave(tc);
					
				}
				return;
			}
			
			
		}
		/// <summary>
		/// Recursively adds the children of one XML level beneath CurrNode, which must hold their
		/// parent tree node on entry. Version nodes (name containing "ver") show the name plus any
		/// Date, and the others show their Title. Folders get image 3, items image 6 with RelName
		/// as tooltip, and versions image 0. Folders or items whose Delflag is "Y" are hidden.
		/// </summary>
		private void addnod(XmlNode rootnod,TreeControl tc)
		{
			try
			{
				foreach (XmlNode nod in rootnod.ChildNodes) 
				{
					Node tempNode = new Node();
					//要判断一下.节点是不是ver开头的
					if (nod.Name.IndexOf("ver") != -1)
					{
						if (nod.Attributes["Date"] !=null)
						{
                            tempNode.Text = nod.Name + "-" + nod.Attributes["Date"].Value;

						}
						else
						{
						     tempNode.Text = nod.Name;
						}
					}
					else
					{
					    // A child whose name lacks "ver" needs a Title attribute; otherwise the
					    // exception is caught below and the rest of this level is skipped.
					    tempNode.Text = nod.Attributes["Title"].InnerText;
					}
					tempNode.Key = nod.Name;
					// count is a shared field and a nested call resets it to 0. After the loop it
					// therefore only counts children added since the last recursion, and CurrNode
					// is moved back up only when it is non-zero.
					count += 1;
					if (nod.Name.IndexOf("fold") != -1)
					{
						tempNode.Image = imageList.Images[3];
						tempNode.ImageIndex = 3;
						if (nod.Attributes["Delflag"] != null)
						{
							string delflag = nod.Attributes["Delflag"].Value;
							if (delflag == "Y")
							{
								tempNode.Visible = false;
							}
						}
					}
					if (nod.Name.IndexOf("itm") != -1)
					{
						tempNode.Image = imageList.Images[6];
						tempNode.ImageIndex = 6;
						if (nod.Attributes["RelName"] != null)
						{
							tempNode.Tooltip = nod.Attributes["RelName"].Value;
						}
						if (nod.Attributes["Delflag"] != null)
						{
							string delflag = nod.Attributes["Delflag"].Value;
							if (delflag == "Y")
							{
								tempNode.Visible = false;
							}
						}
						// An item is shaded orange-red when one of its direct XML children has the
						// same name as the focused node's key.
						if (tc.FocusNode != null)
						{
						    foreach (XmlNode nn in nod)
						    {
						        if (tc.FocusNode.Key.ToString() == nn.Name)
						        {
						            tempNode.BackColor = Color.OrangeRed;
						        }
						    }
						}
						
                     }
			    
					if (nod.Name.IndexOf("ver") != -1) 
					{
						tempNode.Image = imageList.Images[0];
						tempNode.ImageIndex = 0;
					}
					CurrNode.Nodes.Add(tempNode);
					i++;
					// i counts nodes across the whole build, not per level. On the first node the
					// root CurrNode is attached to the control and kept in treeNodes.
					if (i == 1)
					{
						tc.Nodes.Add(CurrNode);
						treeNodes = CurrNode;
						treenod1 = new Node();
						
					}
					// A node with children becomes CurrNode and is filled by the recursive call.
					// When that call ends, CurrNode holds whatever the nested levels left there.
					if (nod.ChildNodes.Count > 0)
					{
					    CurrNode = tempNode;
						addnod(nod,tc);
					}
					else
					{
					    // At the last leaf of a level, treenod1 is set to the root when
					    // getParXmlNod returns "ROOT". Otherwise it is set to the node
					    // ClsStock.GetNode finds for that name under CurrNode's parent, or to the
					    // root if none is found. CurrNode can then move back up after the loop.
					    if (rootnod.LastChild == nod)
					    {
					        string parXmlNod = getParXmlNod(nod);
					        if (parXmlNod == "ROOT")
					        {
					            treenod1 = treeNodes;
					        }
					        else
					        {
					            treenod1 = ClsStock.GetNode(parXmlNod, CurrNode.Parent);
					            if (treenod1 == null)
					            {
					                treenod1 = treeNodes;
					            }
					        }
					       
					    }
						
					}
				}
				// A null treenod1, or one keyed "ROOT", sends CurrNode back to the root node; any
				// other treenod1 becomes CurrNode.
				if (count != 0)
				{

					if (treenod1 != null)
					{
						if (treenod1.Key.ToString() != "ROOT")
						{
							CurrNode = treenod1;
						}
						else
						{
							CurrNode = treeNodes;
						}
					}
					else
					{
						CurrNode = treeNodes;
					}
					
					count =0;
				}
			}
			catch(Exception err)
			{
                // Any error while building disables the save toolbar button and shows the message
                // together with the XML node being walked.
                ToolStripSave.Enabled = false;
				MessageBox.Show(err.Message + " " + rootnod);
			}
		}
		/// <summary>
		/// Same recursive build as addnod, except for nodes whose Delflag is "Y". With flag "1"
		/// they stay visible, shaded orange-red and expanded together with CurrNode; for items the
		/// expansion also reaches CurrNode's parent and grandparent. With any other flag they are
		/// hidden as in addnod.
		/// </summary>
		private void addnodwithdel(XmlNode rootnod,TreeControl tc,string flag)
		{
			try
			{

				foreach (XmlNode nod in rootnod.ChildNodes) 
				{
					Node tempNode = new Node();
					//要判断一下.节点是不是ver开头的
					if (nod.Name.IndexOf("ver") != -1)
					{
						if (nod.Attributes["Date"] !=null)
						{
                            tempNode.Text = nod.Name + "-" + nod.Attributes["Date"].Value;
                        }
						else
						{
							tempNode.Text = nod.Name;
						}
					}
					else
					{
					    tempNode.Text = nod.Attributes["Title"].InnerText;
					}
					tempNode.Key = nod.Name;
					count += 1;
					if (nod.Name.IndexOf("fold") != -1)
					{
						tempNode.Image = imageList.Images[3];
						tempNode.ImageIndex = 3;
						if (nod.Attributes["Delflag"] != null)
						{
							// The flag is passed unchanged into each recursive call, so one choice
							// applies to the whole tree.
							if (flag != "1")
							{
								string delflag = nod.Attributes["Delflag"].Value;
								if (delflag == "Y")
								{
									tempNode.Visible = false;
								}
							}
							else
							{
								string delflag = nod.Attributes["Delflag"].Value;
								if (delflag == "Y")
								{
									tempNode.BackColor = Color.OrangeRed;
									tempNode.Expand();
									CurrNode.Expand();
								}
							}

						}
					}
					if (nod.Name.IndexOf("itm") != -1)
					{
						tempNode.Image = imageList.Images[6];
						tempNode.ImageIndex = 6;
						if (nod.Attributes["RelName"] != null)
						{
							tempNode.Tooltip = nod.Attributes["RelName"].Value;
						}
						if (nod.Attributes["Delflag"] != null)
						{
							if (flag != "1")
							{
								string delflag = nod.Attributes["Delflag"].Value;
								if (delflag == "Y")
								{
									tempNode.Visible = false;
								}
							}
							else
							{
								string delflag = nod.Attributes["Delflag"].Value;
								if (delflag == "Y")
								{
									tempNode.BackColor = Color.OrangeRed;
									tempNode.Expand();
									if (rootnod.ChildNodes.Count > 0)
									{
										tempNode.Expand();
									}
									CurrNode.Expand();
									if (CurrNode.Parent != null)
									{
										CurrNode.Parent.Expand();
										if (CurrNode.Parent.Parent != null)
										{
											CurrNode.Parent.Parent.Expand();
										}
									}

								}
							}
						
						}
						if (tc.FocusNode != null)
						{
						    foreach (XmlNode nn in nod)
						    {
						        if (tc.FocusNode.Key.ToString() == nn.Name)
						        {
						            tempNode.BackColor = Color.OrangeRed;
						        }
						    }
						}
	
                     }
			    
					if (nod.Name.IndexOf("ver") != -1) 
					{
						tempNode.Image = imageList.Images[0];
						tempNode.ImageIndex = 0;
					}
					CurrNode.Nodes.Add(tempNode);
					i++;
					if (i == 1)
					{
						tc.Nodes.Add(CurrNode);
						treeNodes = CurrNode;
						treenod1 = new Node();
						
					}
					if (nod.ChildNodes.Count > 0)
					{
					    CurrNode = tempNode;
					    addnodwithdel(nod, tc, flag);
					}
					else
					{
					    if (rootnod.LastChild == nod)
					    {
					        string parXmlNod = getParXmlNod(nod);
					        if (parXmlNod == "ROOT")
					        {
					            treenod1 = treeNodes;
					        }
					        else
					        {
					            treenod1 = ClsStock.GetNode(parXmlNod, CurrNode.Parent);
					            if (treenod1 == null)
					            {
					                treenod1 = treeNodes;
					            }
					        }
					       
					    }
						
					}
				}
				if (count != 0)
				{

					if (treenod1 != null )
					{
						if (treenod1.Key.ToString() != "ROOT")
						{
							CurrNode = treenod1;
						}
						else
						{
							CurrNode = treeNodes;
						}
					}
					else
					{
						CurrNode = treeNodes;
					}
					
					count =0;
				}
			}
			catch(Exception err)
			{
                ToolStripSave.Enabled = false;
				MessageBox.Show(err.Message + " " + rootnod);
			}
		}
    }
}
