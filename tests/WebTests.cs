/*
 * Tests the ASP.NET WebForms helpers on controls built in memory, plus the channel filter in
 * UserBiz. WebTestsLast is registered as the collection orderer and, with parallel runs turned
 * off, makes this class run after all the others. The tree tests fill a TreeView from
 * UtilityTests.SampleTree. The rest check grid cell lookups, DataGrid paging and sorting, list
 * binding, file download through a bare HttpContext, and a request's base URL.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.UI.WebControls;
using BRATALOR.SystemBase;
using BRATALOR.SystemWebComponent.DataAccess.Business;
using BRATALOR.Utility.Web;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("BRATALOR.Tests.WebTestsLast", "BRATALOR.Tests")]

namespace BRATALOR.Tests
{
    // Under Mono, the first use of System.Web swaps in its web configuration system, and appSettings read in
    // the test's AppDomain come back empty from then on: the web tests run after the others.
    public class WebTestsLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            // OrderBy on a bool puts false before true and is stable, so the other collections
            // keep their order and only WebTests moves to the end.
            return testCollections.OrderBy(c => c.DisplayName.Contains("WebTests"));
        }
    }

    // ASP.NET WebForms helpers, and the channel filter
    public class WebTests
    {
        [Fact]
        public void FillTreeViewWithLinksAndTypeFilter()
        {
            TreeView tree = new TreeView();
            // Links fill the item's EXT_PATH template with its id, code and URL-encoded name, so
            // "Sport & Fun" becomes "Sport+%26+Fun", and every node gets the given target frame.
            WebsysUtility.FillTreeView(tree, UtilityTests.SampleTree(), "main", "Show.aspx");
            TreeNode root = tree.Nodes[0];
            Assert.Equal("Root", root.Text);
            Assert.Equal("ROOT", root.Value);
            Assert.Equal(new[] { "NEWS", "SPORT" }, root.ChildNodes.Cast<TreeNode>().Select(n => n.Value));
            TreeNode sport = root.ChildNodes[1];
            Assert.Equal("Show.aspx?id=3&code=SPORT&name=Sport+%26+Fun", sport.NavigateUrl);
            Assert.Equal("main", sport.Target);
            Assert.Equal("LOCAL", root.ChildNodes[0].ChildNodes[0].Value);

            // A second fill replaces the existing nodes, since Nodes[0] is now a root holding only
            // NEWS. The type list keeps CHANNEL children and drops the SPORT-typed one, and here
            // the root's link comes out empty.
            WebsysUtility.FillTreeView(tree, UtilityTests.SampleTree(), "main", "", new List<string> { "CHANNEL" });
            root = tree.Nodes[0];
            Assert.Equal("NEWS", root.ChildNodes.Cast<TreeNode>().Single().Value);
            Assert.Equal("", root.NavigateUrl);
        }

        [Fact]
        public void GridCellControls()
        {
            TableCell cell = new TableCell();
            // An empty cell gives an empty string for text lookups and null for control lookups.
            Assert.Equal("", WebsysUtility.GetCellItemTextBoxValue(cell));
            Assert.Null(WebsysUtility.GetCellItemCheckBox(cell));

            Label label = new Label();
            label.Text = "label";
            TextBox text = new TextBox();
            text.Text = " typed ";
            DropDownList drop = new DropDownList();
            drop.ID = "drop";
            drop.Items.Add(new ListItem("A", "a"));
            drop.Items.Add(new ListItem("B", "b"));
            drop.SelectedIndex = 1;
            RadioButtonList radios = new RadioButtonList();
            radios.Items.Add(new ListItem("Y", "y"));
            radios.SelectedIndex = 0;
            RadioButton radio = new RadioButton();
            CheckBox check = new CheckBox();
            // The radio button is added first, so the finders have to match by type rather than by
            // position.
            foreach (System.Web.UI.Control control in new System.Web.UI.Control[] { radio, text, drop, radios, check, label })
                cell.Controls.Add(control);

            // The text-box value is trimmed, while GetCellItemTextValue returns the text as typed.
            Assert.Equal("typed", WebsysUtility.GetCellItemTextBoxValue(cell));
            Assert.Equal(" typed ", WebsysUtility.GetCellItemTextValue(cell));
            Assert.Equal("b", WebsysUtility.GetCellItemDropListValue(cell));
            Assert.Equal("y", WebsysUtility.GetCellItemRadioBoxListValue(cell));
            Assert.Same(text, WebsysUtility.GetCellItemTextBox(cell));
            Assert.Same(check, WebsysUtility.GetCellItemCheckBox(cell));
            Assert.Same(radio, WebsysUtility.GetCellItemRadioButton(cell));
            // The drop-down is added before the RadioButtonList, which is also a ListControl, so a
            // search by type returns the first match in control order.
            Assert.Same(drop, WebsysUtility.GetCellItemWebControl(cell, typeof(ListControl)));
            Assert.Same(drop, WebsysUtility.GetCellItemWebControl(cell, "drop"));

            WebsysUtility.SetCellTextBoxReadOnly(cell);
            Assert.True(text.ReadOnly);
            Assert.Equal("gridcell", text.CssClass);
            WebsysUtility.SetCellItemInvisible(cell);
            Assert.All(cell.Controls.Cast<System.Web.UI.Control>(), c => Assert.False(c.Visible));
        }

        static DataTable Names(int count)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Name");
            for (int i = 1; i <= count; i++)
                table.Rows.Add("name" + i);
            return table;
        }

        [Fact]
        public void BindDataGridKeepsPageInRange()
        {
            DataGrid grid = new DataGrid();
            grid.AllowPaging = true;
            grid.PageSize = 2;
            grid.CurrentPageIndex = 1;
            // Five rows at two per page make three pages, indexes 0 to 2; page 1 is in range, so
            // it stays and shows name3 and name4.
            WebsysUtility.BindDataGrid(grid, Names(5));
            Assert.Equal(1, grid.CurrentPageIndex);
            Assert.Equal("name3", grid.Items[0].Cells[0].Text);

            grid.CurrentPageIndex = 7;
            WebsysUtility.BindDataGrid(grid, Names(5));
            // Index 7 lies past the last page, so it is pulled back to the last page, 2.
            Assert.Equal(2, grid.CurrentPageIndex);

            // This overload sorts by the given expression and sets the page index, so name5 comes
            // first on page 0; binding null hides the grid instead of failing.
            WebsysUtility.BindDataGrid(grid, Names(5), "Name DESC", 0);
            Assert.True(grid.Visible);
            Assert.Equal("name5", grid.Items[0].Cells[0].Text);
            WebsysUtility.BindDataGrid(grid, null, "", 0);
            Assert.False(grid.Visible);
        }

        [Fact]
        public void ListControls()
        {
            IList source = new[] { new ListItem("Alpha", "A"), new ListItem("Beta", "B"), new ListItem("Gamma", "C") };
            CheckBoxList list = new CheckBoxList();
            WebsysUtility.BindListControl(list, source, "Text", "Value");
            Assert.Equal("Beta", list.Items.FindByValue("B").Text);

            list.Items[0].Selected = true;
            list.Items[2].Selected = true;
            // Only selected items are returned, as their values, in list order.
            Assert.Equal(new[] { "A", "C" }, WebsysUtility.GetListFromListControl(list));

            DropDownList drop = new DropDownList();
            WebsysUtility.BindListControl(drop, source, "Text", "Value");
            // The value is trimmed before matching, so " C " selects Gamma.
            WebsysUtility.SetListControlIndex(drop, " C ");
            Assert.Equal("Gamma", drop.SelectedItem.Text);
        }

        [Fact]
        public void DownLoadFileWritesWholeStream()
        {
            string content = new string('x', 2000) + new string('y', 500);
            StringWriter output = new StringWriter();
            // SimpleWorkerRequest sends the response to the StringWriter, so the test can read
            // what DownLoadFile wrote.
            HttpContext context = new HttpContext(new SimpleWorkerRequest("/", Path.GetTempPath(), "Get.aspx", "", output));
            try
            {
                WebsysUtility.DownLoadFile(context.Response, new MemoryStream(Encoding.ASCII.GetBytes(content)), "data.txt");
            }
            catch (System.Threading.ThreadAbortException)
            {
                // Ending the response may abort the thread, and ResetAbort lets the test go on to
                // its asserts.
                System.Threading.Thread.ResetAbort();
            }
            Assert.Equal("attachment;filename=data.txt", context.Response.Headers["Content-Disposition"]);
            Assert.EndsWith(content, output.ToString());
        }

        [Fact]
        public void AppBaseUrl()
        {
            HttpRequest request = new HttpRequest("Default.aspx", "https://localhost:8443/app/Default.aspx?x=1", "x=1");
            // Only the scheme, host and non-default port are kept; the application path and the
            // query are dropped.
            Assert.Equal("https://localhost:8443", WebsysUtility.GetAppBaseURL(request));
        }

        [Fact]
        public void ChannelTreeKeepsOnlyAllowedChannels()
        {
            TreeView tree = new TreeView();
            WebsysUtility.FillTreeView(tree, UtilityTests.SampleTree(), "", "");
            // WEATHER exists only as a tree node, which shows the filter works on the TreeView
            // nodes themselves.
            tree.Nodes[0].ChildNodes.Add(new TreeNode("Weather", "WEATHER"));
            WebSessionState session = new WebSessionState();
            session.ExtSessionData.Add("ALLOWED_CHANNEL", "NEWS;WEATHER");

            // Root children whose value is not in the semicolon list ALLOWED_CHANNEL are removed
            // and the rest keep their order, so SPORT goes.
            UserBiz.SetChannelAccessbility(tree, session);
            Assert.Equal(new[] { "NEWS", "WEATHER" }, tree.Nodes[0].ChildNodes.Cast<TreeNode>().Select(n => n.Value));
        }
    }
}
