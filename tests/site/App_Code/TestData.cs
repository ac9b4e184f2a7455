/*
 * Supplies the test menu both as TestNode objects and as a DataTable with the same four columns.
 * The table is built from the list, so both sources describe the same items.
 */
using System;
using System.Collections.Generic;
using System.Data;

// The menu that the test pages bind: A (B (C), D) and E; C has no Url.
public class TestNode
{
    public int Id { get; set; }
    public int? ParentId { get; set; }
    public string Title { get; set; }
    public string Url { get; set; }
}

public static class TestData
{
    public static List<TestNode> Nodes()
    {
        List<TestNode> l_nodes = new List<TestNode>();
        l_nodes.Add(new TestNode { Id = 1, Title = "A", Url = "Menu.aspx?n=A" });
        l_nodes.Add(new TestNode { Id = 2, ParentId = 1, Title = "B", Url = "Menu.aspx?n=B" });
        // The tests expect C to render with javascript:; as its link because of this empty Url.
        l_nodes.Add(new TestNode { Id = 3, ParentId = 2, Title = "C", Url = "" });
        l_nodes.Add(new TestNode { Id = 4, ParentId = 1, Title = "D", Url = "Menu.aspx?n=D" });
        l_nodes.Add(new TestNode { Id = 5, Title = "E", Url = "Menu.aspx?n=E" });
        return l_nodes;
    }

    public static DataTable Table()
    {
        DataTable l_table = new DataTable();
        l_table.Columns.Add("Id", typeof(int));
        l_table.Columns.Add("ParentId", typeof(int));
        l_table.Columns.Add("Title", typeof(string));
        l_table.Columns.Add("Url", typeof(string));
        // A top item has no ParentId, so its cell gets DBNull.Value. The cast to object lets both
        // branches of the conditional share one type.
        foreach (TestNode l_node in Nodes())
            l_table.Rows.Add(l_node.Id, l_node.ParentId.HasValue ? (object)l_node.ParentId.Value : DBNull.Value, l_node.Title, l_node.Url);
        return l_table;
    }
}
