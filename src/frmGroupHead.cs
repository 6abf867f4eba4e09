/*
 * Lets the user edit a tree of group nodes (image 3) and data items (image 6) under one root node
 * keyed by root. On Load, findNod rebuilds existing groups and items from TreeXmlNod through
 * AddNod, and the list box is filled from NodeStr. Items dragged from the list onto tree nodes are
 * recorded in NOD, so a key already in the tree is refused. The context menu adds groups, deletes
 * branches and reorders siblings through makenewtree and makenewtreedown. On OK, findnod flattens
 * the tree into the caret-separated GroupHead string and the form closes with DialogResult.OK.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;
using SourceGrid;
using SourceGrid.Cells;
using SourceGrid.Cells.Controllers;
using SourceGrid.Cells.Editors;
using SourceGrid.Extensions;

namespace NurEmrMaintain
{
	/// <summary>
	/// Summary description for frmGroupHead.
	/// </summary>
	public class frmGroupHead : System.Windows.Forms.Form
	{
		/// <summary>
		/// XML element whose children are loaded into the tree on Load; when null only the root
		/// node is shown.
		/// </summary>
		public XmlNode TreeXmlNod;
		public XmlDocument xmdoc;
		/// <summary>
		/// Key of the tree root; findNod treats XML element names that contain it as groups and all
		/// other elements as data items.
		/// </summary>
		public string root = "";
		public string NodeStr = "";
		public string roothead = "";
		/// <summary>
		/// Scratch result written by getheitht and read by findnod right after each call.
		/// </summary>
		public int nodheight = 0;
		/// <summary>
		/// Built up by findnod and copied to GroupHead on OK; nothing in this form resets it.
		/// </summary>
		private string headstr = "";
		/// <summary>
		/// Maps the key of each data item in the tree to its title; tc_DragDrop refuses keys
		/// already present, and releaseitm removes the keys of deleted items.
		/// </summary>
		private System.Collections.Hashtable NOD = new System.Collections.Hashtable();
		/// <summary>
		/// Scratch map from sort index to node, cleared and refilled by each reorder.
		/// </summary>
		private System.Collections.Hashtable RootNOD = new System.Collections.Hashtable();
		private  System.ComponentModel.IContainer components;
		private Crownwood.DotNetMagic.Controls.TreeControl treeControl1;
		/// <summary>
		/// Text given to the group node that menuadd creates once its dialog returns OK; it is
		/// static, so all instances share it.
		/// </summary>
		public static string NodDes = "";
		public string GroupHead = "";
		private System.Windows.Forms.ListBox listitm;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem menuadd;
		private System.Windows.Forms.ToolStripMenuItem menudelete;
		private System.Windows.Forms.ImageList imageList;
		private Crownwood.DotNetMagic.Controls.ButtonWithStyle butCancel;
		private Crownwood.DotNetMagic.Controls.ButtonWithStyle butsure;
		private System.Windows.Forms.ToolStripMenuItem menumovup;
		private System.Windows.Forms.ToolStripMenuItem menumovdown;
		/// <summary>
		/// Name of the element directly under root that holds the XML element findNod is placing;
		/// AddNod uses it to reject a like-keyed parent in another top-level branch.
		/// </summary>
		private string firstnodname = "";
		public frmGroupHead()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

		private void frmGroupHead_Load(object sender, EventArgs e)
		{
			treeControl1.BorderStyle =Crownwood.DotNetMagic.Controls.TreeBorderStyle.None;
			treeControl1.Indicators = Crownwood.DotNetMagic.Controls.Indicators.CheckBox;
			treeControl1.AllowDrop = true;
			treeControl1.ContextMenuStrip = contextMenuStrip1;
			// Drop handlers on the tree; the drag itself is started from the list in
			// listitm_MouseDown.
			treeControl1.DragEnter +=  new DragEventHandler(this.tc_DragEnter);
			treeControl1.DragDrop +=  new DragEventHandler(this.tc_DragDrop);
			treeControl1.DragOver +=  new DragEventHandler(this.tc_DragOver);
			this.Text = roothead;
			// The root node must exist before findNod runs, because every node it places is
			// searched for from treeControl1.Nodes[0].
			Crownwood.DotNetMagic.Controls.Node def = new Crownwood.DotNetMagic.Controls.Node();
			def.Image = imageList.Images[3];
			def.ImageIndex =3;
			def.Text = roothead;
			def.Key = root;
			treeControl1.Nodes.Add(def);
			if(TreeXmlNod != null)
			{
				firstnodname="";
				findNod(TreeXmlNod,"");
			}
			Comm comm = new Comm();
			if(NodeStr !="")
			{
				// The list entries added here are what tc_DragDrop later casts to ComboBoxItem.
				comm.ListAdd(NodeStr, listitm);
			}
		}

		#region findNod
		/// <summary>
		/// Walks the XML below PNod depth first. Groups go under the node keyed by their name minus
		/// its last character, or under the root when their parent element is root; with root "G",
		/// element "G12" goes under "G1". Other elements become data items under their parent
		/// element's key and are recorded in NOD. PNAME is reassigned per element before it is
		/// used.
		/// </summary>
		private void findNod(XmlNode PNod, string PNAME)
		{
			foreach (XmlNode def in PNod.ChildNodes)
			{
				if(def.Name.IndexOf(root)!= -1)
				{
					string nodname = def.Name;
					string rootname = nodname.Substring(0,nodname.Length-1);
					if (def.ParentNode != null && def.ParentNode.Name == root)
					{
						rootname = root;
					}
					PNAME = nodname;
					if(rootname ==root)
					{
						Crownwood.DotNetMagic.Controls.Node nod = new Crownwood.DotNetMagic.Controls.Node();
						nod.Key = nodname;
						nod.Text = def.Attributes["Title"].Value;
						nod.Image = imageList.Images[3];
						nod.ImageIndex =3;
						treeControl1.Nodes[0].Nodes.Add(nod);
						if(def.ChildNodes.Count != 0)
						{
							findNod(def, PNAME);	
						}
					}
					else
					{
						// Climbs to root so firstnodname names the top-level ancestor before
						// AddNod searches for the parent.
						XmlNode nodp = def.ParentNode;
						while(nodp.Name != root)
						{
							if(nodp.ParentNode.Name == root)
							{
								firstnodname =nodp.Name;
							}
							nodp =nodp.ParentNode;
							
						}
						// If no tree node is keyed rootname yet, AddNod adds nothing, so parents
						// must appear in the XML before their children.
						AddNod(rootname, nodname, def.Attributes["Title"].Value, treeControl1.Nodes[0],3 );
						if(def.ChildNodes.Count != 0)
						{
							findNod(def, PNAME);	
						}
					}
				}
				else
				{
					if(def.ParentNode.Name == root)
					{
						PNAME = root;
					}
					if(def.ParentNode.Name.IndexOf(root)>-1)
					{
						PNAME = def.ParentNode.Name;
					}
					XmlNode nodp = def.ParentNode;
					while(nodp.Name != root)
					{
						if(nodp.ParentNode.Name == root)
						{
							firstnodname =nodp.Name;
						}
						nodp =nodp.ParentNode;
						
					}
					AddNod(PNAME, def.Name, def.Attributes["Title"].Value, treeControl1.Nodes[0],6 );
					// A title is recorded only the first time its key is seen.
					if(!NOD.Contains(def.Name))NOD.Add(def.Name, def.Attributes["Title"].Value);
				}
			}
		}

		#endregion
		#region AddNod
		/// <summary>
		/// Attaches a new node under PNod when PNod is keyed pname; otherwise it searches PNod's
		/// descendants depth first for a node keyed pname and adds the node there, expanding that
		/// parent. When pname matches nowhere, nothing is added.
		/// </summary>
		private void AddNod(string pname, string key, string txt, Crownwood.DotNetMagic.Controls.Node PNod, int imgindex)
		{
			if(( PNod.Key).ToString() ==  pname)
			{
				Crownwood.DotNetMagic.Controls.Node newnod = new Crownwood.DotNetMagic.Controls.Node();
				newnod.Key = key;
				newnod.Text = txt;
				newnod.Image = imageList.Images[imgindex];
				newnod.ImageIndex = imgindex;
				PNod.Nodes.Add(newnod);
				PNod.ExpandAll();
			}
			else
			{
				foreach (Crownwood.DotNetMagic.Controls.Node def in PNod.Nodes)
				{
					if((  def.Key).ToString() ==  pname)
					{
						Crownwood.DotNetMagic.Controls.Node par = def.Parent;
						string firstkey = "";
						// firstkey ends as the ancestor of def directly under root; it stays empty
						// when def itself sits under root, and that case is always accepted.
						while(par.Key.ToString() != root)
						{
							if(par.Parent.Key.ToString() == root)
							{
								firstkey = par.Key.ToString();
							}
							par = par.Parent;
						}
						// A match inside a different top-level branch is skipped, so an item is
						// not attached to a like-keyed node in another branch.
						if(firstkey != "" && firstkey != firstnodname)
						{
							return;
						}
						Crownwood.DotNetMagic.Controls.Node newnod = new Crownwood.DotNetMagic.Controls.Node();
						newnod.Key = key;
						newnod.Text = txt;
						newnod.Image = imageList.Images[imgindex];
						newnod.ImageIndex = imgindex;
						def.Nodes.Add(newnod);
						def.ExpandAll();
						return;
					}
					else
					{
						if(def.Nodes.Count != 0)
						{
							AddNod(pname, key, txt, def,imgindex);	
						}
							
					}
				}
			}
		}			
		#endregion

		#region 节点拖动
		/// <summary>
		/// The drop target is the node under the cursor; the node added is the list's current
		/// selection, and the drag payload is not read.
		/// </summary>
		private void tc_DragDrop(object  obj, DragEventArgs e)
		{
			//把屏幕的绝对坐标转换成客户端的相对坐标
			Point tp = ((TreeControl)obj).PointToClient(new Point(e.X, e.Y));
			Crownwood.DotNetMagic.Controls.Node nod = ((TreeControl)obj).GetNodeAt(tp);
			Crownwood.DotNetMagic.Controls.Node newnod = new Crownwood.DotNetMagic.Controls.Node();
			ComboBoxItem item = (ComboBoxItem)listitm.SelectedItem;
			if(nod == null || item == null)
			{
				return;
			}
			// Refuses an item that is already in the tree, so dropping never places the same key
			// twice.
			if(this.NOD.ContainsKey(item.Value))
			{
				return;
			}			
			newnod.Text =item.Text;
			newnod.Key = item.Value;

			newnod.Image = imageList.Images[6];
			newnod.ImageIndex = 6;
			nod.Nodes.Add(newnod);
			this.NOD.Add(item.Value,item.Text);
		}

		/// <summary>
		/// DragDrop is raised only when the effect is not None, so every enter and over reports
		/// Move.
		/// </summary>
		private void  tc_DragEnter(object  obj, DragEventArgs e){				
			e.Effect=DragDropEffects.Move;
		}

		private void tc_DragOver(object obj, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect=DragDropEffects.Move;
		}
		#endregion

		#region 右击方法

		//删除节点
		private void menudelete_Click(object sender, System.EventArgs e)
		{
			if(treeControl1.FocusNode == null)
			{
				return;
			}
			// Data items (image 6) are tracked in NOD; those in the removed branch are released,
			// so they can be dropped again.
			releaseitm(treeControl1.FocusNode);
			// The tree root has no parent and cannot be removed, so deleting it only clears its
			// children.
			if(treeControl1.FocusNode.Parent == null)
			{
				treeControl1.FocusNode.Nodes.Clear();				
			}
			else
			{
				treeControl1.FocusNode.Remove();	
			}
		}
		/// <summary>
		/// Releases from NOD the data items among nod and its descendants.
		/// </summary>
		private void releaseitm(Crownwood.DotNetMagic.Controls.Node nod)
		{
			// Only nodes with image 6 are data items and tracked in NOD; group nodes are just
			// walked through.
			if(nod.ImageIndex == 6)
			{
				NOD.Remove(nod.Key);
			}
			foreach (Crownwood.DotNetMagic.Controls.Node def in nod.Nodes)
			{
				releaseitm(def);
			}
		}
		//添加节点
		private void menuadd_Click(object sender, System.EventArgs e)
		{
			if(treeControl1.FocusNode == null)
			{
				return;
			}
			frmgrpnod frm = new frmgrpnod();
			Comm.formset(frm);
			DialogResult diaresu = frm.ShowDialog();
			if(diaresu == System.Windows.Forms.DialogResult.OK)
			{
				Crownwood.DotNetMagic.Controls.Node nod = new Crownwood.DotNetMagic.Controls.Node();
				nod.Text = NodDes;
				nod.Image = imageList.Images[3];
				nod.ImageIndex = 3;
				// The key extends the focused key with the next number, e.g. focused "G1" with
				// children "G11" and "G12" gives "G13".
				nod.Key =treeControl1.FocusNode.Key.ToString()+getcount(treeControl1.FocusNode, treeControl1.FocusNode.Key.ToString());
				treeControl1.FocusNode.Nodes.Add(nod);
			}
		}
		#endregion
		/// <summary>
		/// Counts the children whose key contains fname and finds the largest numeric suffix after
		/// fname. It returns count+1 when there is no gap, else max+1: children "G11","G13" under
		/// "G1" give count 2 and max 3, so 4. No children give 1.
		/// </summary>
		private int getcount(Crownwood.DotNetMagic.Controls.Node nod, string fname)
		{
			int count = 0;
			int maxkey = 0;
			int chgkey = 0;
			int keylen = fname.Length;
			foreach (Crownwood.DotNetMagic.Controls.Node PNod in nod.Nodes)
			{
				if(PNod.Key.ToString().IndexOf(fname) != -1)
				{
					count++;
					// Each matching child key must be fname followed by digits for this parse to
					// succeed.
					chgkey = Convert.ToInt32( PNod.Key.ToString().Substring(keylen));
					if(chgkey>maxkey)
					{
						maxkey =chgkey;
					}
				}
			}
			if(count>=maxkey)
			{
				count++;
			}
			else
			{
				count =maxkey= maxkey+1;
			}
			return count;
		}

		private void listitm_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
				// Every mouse press on the list starts a drag; the "Itm" string is only a payload
				// and is ignored on drop.
				treeControl1.DoDragDrop("Itm", DragDropEffects.Move);
		}

		private void listitm_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			e.Effect=DragDropEffects.Move;
		}

		#region 节点移动
		private void menumovedown_Click(object sender, System.EventArgs e)
		{
			// NextNode can step into the selected node's own children, so afternod may be its
			// first child.
			if(treeControl1.SelectedNode != null)
			{
				Crownwood.DotNetMagic.Controls.Node temnod = treeControl1.SelectedNode;
				Crownwood.DotNetMagic.Controls.Node afternod = temnod.NextNode;
				string afterkey="";
				if(afternod != null && afternod.NextNode != null)
				{
					afterkey = afternod.NextNode.Key.ToString();
				}
				if(afterkey =="")
				{
					return;
				}
				// Continues only when afternod is a child of temnod, i.e. temnod has children and
				// NextNode stepped into them.
				if(afternod.Parent.Key.ToString() != temnod.Key.ToString())return;
				// Only direct children of the root are moved down.
				if(temnod.Parent.Key.ToString() != treeControl1.Nodes[0].Key.ToString())return;
				if(afterkey !="" || temnod.Nodes.Count>0)
				{
					Crownwood.DotNetMagic.Controls.Node fa = temnod.Parent;
					makenewtreedown(temnod, fa, 1);	
				}
				else
				{	
					int img =0;
					string txt = temnod.Text;
					string key = temnod.Key.ToString();
					img = temnod.ImageIndex;
					
					temnod.Text = afternod.Text;
					temnod.Key = afternod.Key;
					temnod.ImageIndex = afternod.ImageIndex;
					
					afternod.Text = txt;
					afternod.Key = key;
					afternod.ImageIndex =img;
					treeControl1.SelectedNode = afternod;
				}
			}
		}

		private Crownwood.DotNetMagic.Controls.Node getprenod(Crownwood.DotNetMagic.Controls.Node nod, string name)
		{
			if(nod.Key.ToString().Contains(name) && nod.Parent.Key.ToString() != name)getprenod(nod.Parent, name);
			return nod;	
		}
		/// <summary>
		/// Reorders parent's children by giving each a sort index in RootNOD and re-adding them in
		/// index order. The moved node takes pos+1 and its next sibling the moved node's slot.
		/// </summary>
		private void makenewtreedown(Crownwood.DotNetMagic.Controls.Node innod, Crownwood.DotNetMagic.Controls.Node parent, int flag)
		{
			// Example: children A,B,C,D with innod B at pos 1 give A→0, B→2, C→1, D→3, re-added as
			// A,C,B,D.
			RootNOD.Clear();
			int pos = 0;
			string nextkey="";
			// NextNode runs into innod's children, so the next sibling is taken from parent.
			int at = parent.Nodes.IndexOf(innod);
			if(at + 1 < parent.Nodes.Count)
			{
				nextkey = parent.Nodes[at + 1].Key.ToString();
			}
			foreach (Crownwood.DotNetMagic.Controls.Node PNod in parent.Nodes)
			{
				if(PNod.Key.ToString() == innod.Key.ToString())
				{
					RootNOD.Add(pos+1, PNod);
				}
				else if(PNod.Key.ToString() == nextkey)
				{
					RootNOD.Add(pos-1, PNod);	
				}
				else if(!RootNOD.Contains(pos))
				{
					RootNOD.Add(pos, PNod);	
				}
				pos++;
			}
			parent.Nodes.Clear();
			ArrayList arrNodindex = new ArrayList(RootNOD.Keys);
			// Sorting the integer keys gives the new sibling order.
			arrNodindex.Sort();
			foreach( int  index in  arrNodindex) 
			{	
				Crownwood.DotNetMagic.Controls.Node nod = (Crownwood.DotNetMagic.Controls.Node)RootNOD[index];
				parent.Nodes.Add(nod);
			}
			treeControl1.Refresh();
		}

		/// <summary>
		/// Gives the node before innod the index pos+1 and innod pos-1, so the two swap places when
		/// the children are re-added in sorted order. Equal indices would collide in the Hashtable
		/// and throw.
		/// </summary>
		private void makenewtree(Crownwood.DotNetMagic.Controls.Node innod, Crownwood.DotNetMagic.Controls.Node parent, int flag)
		{
			RootNOD.Clear();
			int pos = 0;
			foreach (Crownwood.DotNetMagic.Controls.Node PNod in parent.Nodes)
			{
				string prekey="";
				if(PNod.NextNode != null)
				{
					prekey = PNod.NextNode.Key.ToString();
				}
				// A node with children would report its first child as NextNode, so the node after
				// its last child is taken instead.
				if(PNod.Nodes.Count>0)
				{
					Crownwood.DotNetMagic.Controls.Node nextPNod = PNod.LastNode;
					if(nextPNod.NextNode != null)prekey = nextPNod.NextNode.Key.ToString();
				}
				// Example: A,B,C with innod C give A→0, B→2, C→1, re-added as A,C,B.
				if(prekey == innod.Key.ToString() && PNod.Key.ToString() != innod.Key.ToString())
				{
					RootNOD.Add(pos+1, PNod);	
				}
				else if(PNod.Key.ToString() == innod.Key.ToString() && pos >0)
				{
					RootNOD.Add(pos-1, PNod);	
				}
				else
				{
					RootNOD.Add(pos, PNod);	
				}
				pos++;
			}	
			parent.Nodes.Clear();
			ArrayList arrNodindex = new ArrayList(RootNOD.Keys);
			arrNodindex.Sort();
			foreach( int  index in  arrNodindex) 
			{	
				Crownwood.DotNetMagic.Controls.Node nod = (Crownwood.DotNetMagic.Controls.Node)RootNOD[index];
				parent.Nodes.Add(nod);
			}
			treeControl1.Refresh();
		}

		private void menumoveup_Click(object sender, System.EventArgs e)
		{
			if(treeControl1.SelectedNode != null)
			{
				Crownwood.DotNetMagic.Controls.Node temnod = treeControl1.SelectedNode;
				Crownwood.DotNetMagic.Controls.Node beforenod = temnod.PreviousNode;
				string beforekey="";
				// Returns when there is no node above or that node has no parent.
				if(beforenod != null && beforenod.Parent != null)
				{
					beforekey = beforenod.Parent.Key.ToString();
				}
				if(beforekey =="")
				{
					return;
				}
				// Keys that contain the root key but are not the root key are group keys, so
				// moving a node up past a group node is refused.
				if(beforenod.Key.ToString().Contains(treeControl1.Nodes[0].Key.ToString()) && beforenod.Key.ToString() != treeControl1.Nodes[0].Key.ToString())return;
				// A group below the top level is refused unless the node above is its parent or
				// the root.
				if(temnod.Key.ToString().Contains(treeControl1.Nodes[0].Key.ToString()) && beforenod.Key.ToString() != treeControl1.Nodes[0].Key.ToString()&& temnod.Parent.Key !=treeControl1.Nodes[0].Key.ToString() && temnod.Parent.Key.ToString()!=beforenod.Key.ToString() && temnod.Parent.Key.ToString() != treeControl1.Nodes[0].Key.ToString() )return;
				// Siblings without children swap in place by exchanging text, key and image;
				// otherwise makenewtree reorders the parent's children.
				if(temnod.Parent.Key.ToString() != beforekey || (temnod.Parent.Key.ToString() == beforekey && temnod.Nodes.Count>0))
				{
					
					Crownwood.DotNetMagic.Controls.Node fa = temnod.Parent;
					makenewtree(temnod, fa, 1);	
				}
				else
				{	foreach (Crownwood.DotNetMagic.Controls.Node child in temnod.Nodes)
					{
						beforenod.Nodes.Add(child);
					}
					temnod.Nodes.Clear();
					int img =0;
					string txt = temnod.Text;
					string key = temnod.Key.ToString();
					img = temnod.ImageIndex;
					temnod.Text = beforenod.Text;
					temnod.Key = beforenod.Key;
					temnod.ImageIndex = beforenod.ImageIndex;
					beforenod.Text = txt;
					beforenod.Key = key;
					beforenod.ImageIndex =img;
					// Selection follows the moved content, which now sits in beforenod.
					treeControl1.SelectedNode =beforenod;
					treeControl1.Refresh();
				}
				
			}
		}
		#endregion

		#region 保存
		private void butsure_Click(object sender, System.EventArgs e)
		{
			// findnod must fill headstr before GroupHead is read from it; setting DialogResult
			// closes the modal dialog.
			findnod(treeControl1.Nodes[0], treeControl1.Nodes[0].Key.ToString());
			this.DialogResult = DialogResult.OK;
			GroupHead = headstr;
		}
		/// <summary>
		/// Sets nodheight to the key-length difference between a node and its parent, for the last
		/// descendant of PNod in depth-first order whose key contains fname; the caller resets it
		/// to 0 first.
		/// </summary>
		private void getheitht(Crownwood.DotNetMagic.Controls.Node PNod, string fname)
		{
			foreach (Crownwood.DotNetMagic.Controls.Node def in PNod.Nodes)
			{
				if(def.Key.ToString().IndexOf(fname) >-1)
				{
					nodheight =def.Key.ToString().Length -PNod.Key.ToString().Length;
				}
				if(def.Nodes.Count != 0)
				{
					getheitht(def, fname);	
				}
			}
		}
		/// <summary>
		/// Appends the nodes below PNod in depth-first order as key|text^ pairs. A data item
		/// directly under the root becomes fname|fname^key|text^. A childless node whose parent has
		/// a one-character-longer key below it is written the same way, with the parent key in
		/// place of fname. Example with root "G", group "G1" titled Vitals holding item "P" titled
		/// Pulse: G1 has children, so "G1|Vitals^"; no node below G1 contains "G", so "P|Pulse^".
		/// </summary>
		private void findnod(Crownwood.DotNetMagic.Controls.Node PNod, string fname)
		{
			foreach(Crownwood.DotNetMagic.Controls.Node def in PNod.Nodes)
			{
				string nodtext = def.Text;
				string key = def.Key.ToString();
				int img = def.ImageIndex;
				if(def.Parent.Key.ToString() == fname && img ==6)
				{
					headstr += fname+"|"+ fname+ "^"+key +"|" +nodtext+"^";
				}
				else
				{
				
					nodheight =0;
					getheitht(def.Parent, fname);
					if(nodheight ==1 && def.Nodes.Count==0)
					{
                        headstr += def.Parent.Key.ToString() + "|" + def.Parent.Key.ToString() + "^" + key + "|" + nodtext + "^";
					}
					else
					{
					headstr += key +"|" +nodtext+"^";
					}
				}
				if(def.Nodes.Count != 0)
				{
					findnod(def, fname);	
				}
			}
		}
		#endregion

		/// <summary>
		/// Closes the modal dialog and leaves GroupHead unchanged.
		/// </summary>
		private void butCancel_Click(object sender, System.EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
		{
				// Move-down is disabled whenever the menu opens while a node has focus.
				if(treeControl1.FocusNode !=null)
				{
					menumovdown.Enabled = false;
				}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// components owns the context menu and image list, which InitializeComponent
				// creates with it as their container.
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
			/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmGroupHead));
			this.treeControl1 = new Crownwood.DotNetMagic.Controls.TreeControl();
			this.listitm = new System.Windows.Forms.ListBox();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.menuadd = new System.Windows.Forms.ToolStripMenuItem();
			this.menudelete = new System.Windows.Forms.ToolStripMenuItem();
			this.menumovup = new System.Windows.Forms.ToolStripMenuItem();
			this.menumovdown = new System.Windows.Forms.ToolStripMenuItem();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.butCancel = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
			this.butsure = new Crownwood.DotNetMagic.Controls.ButtonWithStyle();
			this.contextMenuStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeControl1
			// 
			this.treeControl1.FocusNode = null;
			this.treeControl1.HotBackColor = System.Drawing.Color.Empty;
			this.treeControl1.HotForeColor = System.Drawing.Color.Empty;
			this.treeControl1.Location = new System.Drawing.Point(13, 0);
			this.treeControl1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.treeControl1.Name = "treeControl1";
			this.treeControl1.SelectedNode = null;
			this.treeControl1.SelectedNoFocusBackColor = System.Drawing.SystemColors.Control;
			this.treeControl1.Size = new System.Drawing.Size(235, 674);
			this.treeControl1.TabIndex = 2;
			this.treeControl1.Text = "treeControl1";
			// 
			// listitm
			// 
			this.listitm.AllowDrop = true;
			this.listitm.FormattingEnabled = true;
			this.listitm.ItemHeight = 15;
			this.listitm.Location = new System.Drawing.Point(256, 0);
			this.listitm.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.listitm.Name = "listitm";
			this.listitm.Size = new System.Drawing.Size(181, 649);
			this.listitm.TabIndex = 0;
			this.listitm.DragOver += new System.Windows.Forms.DragEventHandler(this.listitm_DragOver);
			this.listitm.MouseDown += new System.Windows.Forms.MouseEventHandler(this.listitm_MouseDown);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuadd,
            this.menudelete,
            this.menumovup,
            this.menumovdown});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(135, 92);
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			// 
			// menuadd
			// 
			this.menuadd.Name = "menuadd";
			this.menuadd.Size = new System.Drawing.Size(134, 22);
			this.menuadd.Text = "添加节点";
			this.menuadd.Click += new System.EventHandler(this.menuadd_Click);
			// 
			// menudelete
			// 
			this.menudelete.Name = "menudelete";
			this.menudelete.Size = new System.Drawing.Size(134, 22);
			this.menudelete.Text = "删除节点";
			this.menudelete.Click += new System.EventHandler(this.menudelete_Click);
			// 
			// menumovup
			// 
			this.menumovup.Name = "menumovup";
			this.menumovup.Size = new System.Drawing.Size(134, 22);
			this.menumovup.Text = "前移";
			this.menumovup.Click += new System.EventHandler(this.menumoveup_Click);
			// 
			// menumovdown
			// 
			this.menumovdown.Name = "menumovdown";
			this.menumovdown.Size = new System.Drawing.Size(134, 22);
			this.menumovdown.Text = "后移";
			this.menumovdown.Click += new System.EventHandler(this.menumovedown_Click);
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Magenta;
			this.imageList.Images.SetKeyName(0, "");
			this.imageList.Images.SetKeyName(1, "");
			this.imageList.Images.SetKeyName(2, "");
			this.imageList.Images.SetKeyName(3, "");
			this.imageList.Images.SetKeyName(4, "");
			this.imageList.Images.SetKeyName(5, "");
			this.imageList.Images.SetKeyName(6, "document.png");
			// 
			// butCancel
			// 
			this.butCancel.Location = new System.Drawing.Point(341, 658);
			this.butCancel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.butCancel.Name = "butCancel";
			this.butCancel.Size = new System.Drawing.Size(69, 29);
			this.butCancel.TabIndex = 7;
			this.butCancel.Text = "取消";
			this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
			// 
			// butsure
			// 
			this.butsure.Location = new System.Drawing.Point(264, 658);
			this.butsure.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.butsure.Name = "butsure";
			this.butsure.Size = new System.Drawing.Size(69, 29);
			this.butsure.TabIndex = 6;
			this.butsure.Text = "确定";
			this.butsure.Click += new System.EventHandler(this.butsure_Click);
			// 
			// frmGroupHead
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 15F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(455, 689);
			this.Controls.Add(this.listitm);
			this.Controls.Add(this.butCancel);
			this.Controls.Add(this.treeControl1);
			this.Controls.Add(this.butsure);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
			this.Name = "frmGroupHead";
			this.Text = "frmGroupHead";
			this.Load += new System.EventHandler(this.frmGroupHead_Load);
			this.contextMenuStrip1.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
