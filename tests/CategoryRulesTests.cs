#pragma warning disable SYSLIB0011
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

// The category list's order, its saved file and the unlock strings.
public class CategoryRulesTests : GameTest
{
    static CategoryData Cat(string name, int order, bool unLock)
    {
        return new CategoryData { name = name, order = order, unLock = unLock };
    }

    static string File(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }

    [Fact]
    public void ComparatorPutsUnlockedFirstThenOrder()
    {
        // The expected sort puts null first, then unlocked before locked, then ascending order:
        // U1, U3, L1, L2.
        var list = new List<CategoryData> { Cat("L2", 2, false), Cat("U3", 3, true), null, Cat("L1", 1, false), Cat("U1", 1, true) };
        list.Sort(new CategoryContorller.Comparator());
        Assert.Equal(new[] { null, "U1", "U3", "L1", "L2" }, list.Select(c => c?.name));
    }

    [Fact]
    public void SavedListLoadsBackAndGivesTheUnlockedOrders()
    {
        // With no saved file, loadData returns null and the unlock string falls back to "1,2,3,4".
        Assert.Null(CategoryContorller.loadData());
        Assert.Equal("1,2,3,4", CategoryContorller.LoadUnlockCategoryString());

        var controller = new GameObject("Category").AddComponent<CategoryContorller>();
        controller.catagoryList = new List<CategoryData> { Cat("ANIMALS", 1, true), Cat("FRUITS", 2, false), Cat("CITIES", 3, true) };
        controller.saveData();
        var loaded = CategoryContorller.loadData();
        Assert.Equal(new[] { "ANIMALS:1:True", "FRUITS:2:False", "CITIES:3:True" }, loaded.Select(c => c.name + ":" + c.order + ":" + c.unLock));
        // Only the orders of unlocked entries, joined by commas: ANIMALS 1 and CITIES 3 give
        // "1,3"; with none unlocked the string is empty.
        Assert.Equal("1,3", CategoryContorller.LoadUnlockCategoryString());

        controller.catagoryList.ForEach(c => c.unLock = false);
        controller.saveData();
        Assert.Equal("", CategoryContorller.LoadUnlockCategoryString());
    }

    static void Write(object root)
    {
        using (var file = System.IO.File.Create(File("catagory.dat")))
        {
            new BinaryFormatter().Serialize(file, root);
        }
    }

    [Fact]
    public void SavedFileOfAnotherTypeIsRefused()
    {
        Write(new List<string> { "ANIMALS" });
        Assert.Null(CategoryContorller.loadData());

        // Last: loadData leaves the refused file open.
        Write(new Dictionary<string, string> { { "a", "b" } });
        // A dictionary in the file is expected to throw SerializationException instead of giving
        // null.
        Assert.Throws<SerializationException>(() => CategoryContorller.loadData());
    }

    [Fact]
    public void ServerUnlockStringMatchesWholeOrders()
    {
        var list = new List<CategoryData> { Cat("A", 1, false), Cat("B", 2, true), Cat("C", 3, false), Cat("D", 12, false) };
        // "3,12" unlocks C and D only: A (order 1) stays locked and B (order 2) becomes locked
        // although "12" contains both digits, so whole values are compared. The same list is
        // changed in place and returned.
        var result = PlayerUtil.GetCatagoryList(list, "3,12");
        Assert.Same(list, result);
        Assert.Equal(new[] { false, false, true, true }, result.Select(c => c.unLock));
    }
}
