/*
 * End-to-end tests of the Home window against the local stub search service, which the static
 * constructor starts once and points SOSO_URL at. Search drives the form's textbox and button, and
 * CloseLastFormAfter reads and closes whatever window a blocking call opens.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using QQMusicAnalytical;
using Xunit;

public class HomeTests
{
    static HomeTests()
    {
        // 替身服务在本机回环地址上监听，程序经 SOSO_URL 指向它
        new Thread(() => SosoServer.Program.Main(new[] { "18765" })) { IsBackground = true }.Start();
        // Gives the listener thread time to reach Start, since a request sent earlier would find
        // nothing listening.
        Thread.Sleep(1000);
        Environment.SetEnvironmentVariable("SOSO_URL", "http://127.0.0.1:18765/qqmusic/soso");
    }

    // 操作前启动计时器：读出随后打开的最后一个窗体（MessageBox 或主窗口），再关掉它
    static T CloseLastFormAfter<T>(Action open, Func<Form, T> read)
    {
        T seen = default(T);
        // A Windows Forms timer ticks only while this thread pumps messages, so it fires inside
        // the blocking call made by open, not before it.
        var timer = new System.Windows.Forms.Timer { Interval = 300 };
        timer.Tick += (s, e) =>
        {
            timer.Stop();
            Form last = Application.OpenForms[Application.OpenForms.Count - 1];
            seen = read(last);
            // Closing the form ends that modal call or message loop so open returns; seen stays
            // default if the timer never ticked.
            last.Close();
        };
        timer.Start();
        open();
        return seen;
    }

    static DataGridView Search(Home home, string text)
    {
        // The assertions read the grid right after PerformClick, so they rely on Home's click
        // handler filling it synchronously.
        home.Controls["namess"].Text = text;
        ((Button)home.Controls["button1"]).PerformClick();
        return (DataGridView)home.Controls["dataGridView1"];
    }

    [Fact]
    public void MainOpensHomeWithItsControls()
    {
        // Runs Program.Main by reflection; Application.Run blocks until the timer closes Home, and
        // names is null if the last open form is not a Home.
        string[] names = CloseLastFormAfter(() => typeof(Home).Assembly.EntryPoint.Invoke(null, null),
            form => (form as Home)?.Controls.Cast<Control>().Select(c => c.Name).ToArray());
        Assert.Equal(new[] { "linkLabel1", "label3", "down", "dataGridView1", "namess", "button1" }, names);
    }

    [Fact]
    public void ToDataTableTwoReadsJsonArrayAndEmptiesOnBadText()
    {
        var dt = Home.ToDataTableTwo("[{\"name\":\"伟大的渺小\",\"singer\":\"林小河\",\"album\":null},{\"name\":\"夜行\",\"singer\":\"林小河\",\"album\":\"远行\"}]");
        Assert.Equal(2, dt.Rows.Count);
        // A JSON null becomes DBNull in the table.
        Assert.Equal(DBNull.Value, dt.Rows[0]["album"]);
        Assert.Equal("远行", dt.Rows[1]["album"]);
        Assert.Equal("伟大的渺小", dt.Rows[0]["name"]);
        Assert.Equal("夜行", dt.Rows[1]["name"]);
        Assert.Equal("林小河", dt.Rows[1]["singer"]);
        // Text that is not JSON gives an empty table rather than an exception.
        Assert.Equal(0, Home.ToDataTableTwo("没有数据").Rows.Count);
    }

    [Fact]
    public void SearchBySingerListsHisSongsAndEmptyNameNone()
    {
        using (var home = new Home())
        {
            home.Show();
            var grid = Search(home, "林小河");
            Assert.Equal(new[] { "伟大的渺小", "春天的河", "夜行" },
                grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value.ToString()).ToArray());
            Assert.True(grid.Rows.Cast<DataGridViewRow>().All(r => r.Cells[1].Value.ToString() == "林小河"));
            // The stub answers an empty name with an empty array, so the grid empties.
            Assert.Equal(0, Search(home, "").Rows.Count);
        }
    }

    [Fact]
    public void CopyPutsSelectedMp3LinksOnClipboard()
    {
        using (var home = new Home())
        {
            home.Show();
            var grid = Search(home, "林小河");
            grid.ClearSelection();
            grid.Rows[0].Selected = true;
            grid.Rows[2].Selected = true;
            string caption = CloseLastFormAfter(() => ((Button)home.Controls["down"]).PerformClick(), box => box.Text);
            Assert.Equal("复制成功", caption);
            // Rows 0 and 2 give links 1001 and 1003 in row order, each followed by a newline.
            Assert.Equal("http://dl.musicparse.example/mp3/1001.mp3\nhttp://dl.musicparse.example/mp3/1003.mp3\n", Clipboard.GetText());
        }
    }

    [Fact]
    public void TutorialLinkShowsUsage()
    {
        using (var home = new Home())
        {
            home.Show();
            var link = (LinkLabel)home.Controls["linkLabel1"];
            // OnLinkClicked is protected, so reflection is used to raise LinkClicked as a click on
            // the first link would.
            var click = typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            string caption = CloseLastFormAfter(() => click.Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) }), box => box.Text);
            Assert.Equal("使用教程", caption);
        }
    }
}
