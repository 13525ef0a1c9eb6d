// Jobs 1 to 6: the start, the menus, settings, music and quitting.
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void Job01_BootLoadsMainMenuWithLocalizedLabels()
    {
        Play.Boot();
        Assert.Equal("main_menu", Play.Scene);
        localizator loc = Object.FindObjectOfType<localizator>();
        Assert.Equal("en", loc.lang_tupe);
        get_my_text label = Object.FindObjectOfType<get_my_text>();
        Assert.Equal(loc.en[label.my_id], label.GetComponent<Text>().text);
        Assert.Single(Object.FindObjectsOfType<settings_manager>());
        Play.Clean();
    }
}
