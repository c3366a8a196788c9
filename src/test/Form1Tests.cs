/*
 * Tests the form by reading and writing its private fields through reflection, clicking its
 * buttons and checking the values that result. xUnit builds a new Form1Tests for each test, so
 * each test starts from a freshly constructed, shown form and disposes it afterwards. Answering is
 * the only way the tests deal with modal dialogs: a Windows Forms timer keeps ticking inside the
 * dialog's own message loop and closes each dialog, while the button click that opened it is still
 * blocked. The assembly attribute keeps tests from running side by side.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using wmsgfxripper;
using Xunit;

// Mono's Windows Forms crashes the test host when two tests make forms at once
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Form1Tests : IDisposable
{
    readonly Form1 form = new Form1();

    /// <summary>
    /// Button.PerformClick raises Click only on a control that can be selected, which needs a
    /// visible form, so the form is shown before any test clicks.
    /// </summary>
    public Form1Tests() { form.Show(); }

    public void Dispose()
    {
        // Several tests leave saved false; it is set back to true before the form is disposed.
        Set("saved", true);
        form.Dispose();
    }

    /// <summary>
    /// GetField returns null for an unknown name, so a misspelt field fails with
    /// NullReferenceException, and a wrong T fails with InvalidCastException.
    /// </summary>
    T Get<T>(string name) =>
        (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

    void Set(string name, object value) =>
        typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(form, value);

    /// <summary>
    /// The array is a reference type, so tests write straight into the form's own buffer through
    /// this property.
    /// </summary>
    byte[] Buffer => Get<byte[]>("buffer");
    ArrayList Sprites => Get<ArrayList>("sprites");
    NumericUpDown Box(string name) => Get<NumericUpDown>("numericUpDown" + name);
    void Click(string name) => Get<Button>("button" + name).PerformClick();

    void Memory(int offset, int width, int height)
    {
        // Setting a value outside a box's Minimum and Maximum throws ArgumentOutOfRangeException.
        Box("Offset").Value = offset;
        Box("Width").Value = width;
        Box("Height").Value = height;
    }

    // Runs an action of Form1 and answers each modal dialog that it opens, in turn, from a timer;
    // a dialog beyond the answers is cancelled. Returns the titles of the dialogs seen.
    List<string> Answering(Action action, params Action<Form>[] answers)
    {
        var seen = new List<string>();
        // A dialog stays in OpenForms for a moment after its result is set; this set keeps a later
        // tick from answering it twice.
        var answered = new HashSet<Form>();
        var timer = new Timer { Interval = 100 };
        timer.Tick += (s, e) =>
        {
            foreach (Form dialog in Application.OpenForms)
            {
                if (dialog == form || !dialog.Visible || answered.Contains(dialog)) continue;
                answered.Add(dialog);
                // seen.Count is the index of the next answer, because each answered dialog adds
                // one title; with one answer, a second dialog is cancelled.
                if (seen.Count < answers.Length) answers[seen.Count](dialog);
                else dialog.DialogResult = DialogResult.Cancel;
                seen.Add(dialog.Text);
                // One dialog per tick, and the loop stops before going on through OpenForms after
                // the answer has begun closing a form.
                break;
            }
        };
        timer.Start();
        // Runs on the UI thread and returns only after every dialog it opened has closed; if none
        // opens, seen stays empty.
        action();
        timer.Dispose();
        return seen;
    }

    /// <summary>
    /// Single throws unless exactly one button has this text.
    /// </summary>
    static void Press(Form dialog, string text) =>
        dialog.Controls.OfType<Button>().Single(b => b.Text == text).PerformClick();

    static Action<Form> Reply(DialogResult result) => dialog => dialog.DialogResult = result;

    static Action<Form> Pick(int line, string button) => dialog =>
    {
        dialog.Controls.OfType<ListBox>().Single().SelectedIndex = line;
        Press(dialog, button);
    };

    /// <summary>
    /// Builds a list line in the expected fixed widths; Line("ship", 100, 10, 20, "L") gives "ship"
    /// padded to 50, then " 100   10  20  L".
    /// </summary>
    static string Line(string desc, int offset, int width, int height, string layout) =>
        desc.PadRight(50) + " " + offset.ToString().PadRight(5) + " " + width.ToString().PadRight(3) + " "
        + height.ToString().PadRight(3) + " " + layout;

    [Fact]
    public void StartsWithResetPaletteMemoryViewAndDefaultSprite()
    {
        Assert.Equal(1, Get<ComboBox>("comboBoxPalette").SelectedIndex);
        Assert.Equal(new byte[] { 0x00, 0xF9, 0x07, 0x28, 0x2F, 0x00, 0xA4, 0x15, 0xC7, 0xFF, 0x38, 0x17, 0xCC, 0x81, 0x81, 0x2F },
            Get<byte[]>("colors"));
        Assert.Equal(0, Get<ComboBox>("comboBoxView").SelectedIndex);
        Assert.Equal(3, Get<TrackBar>("trackBarZoom").Value);
        Assert.Equal(0, Box("Offset").Value);
        Assert.Equal(32, Box("Width").Value);
        Assert.Equal(32, Box("Height").Value);
    }

    [Fact]
    public void ReadfileFillsBufferOrReportsTheError()
    {
        var readfile = typeof(Form1).GetMethod("readfile", BindingFlags.NonPublic | BindingFlags.Instance);
        string file = Path.GetTempFileName();
        File.WriteAllBytes(file, new byte[] { 0x12, 0x34, 0xFF });
        // The byte past the file's end is expected to be cleared to zero.
        Buffer[3] = 0x55;   // left by an earlier, larger file
        readfile.Invoke(form, new object[] { file, Buffer });
        Assert.Equal(new byte[] { 0x12, 0x34, 0xFF, 0x00 }, Buffer.Take(4));

        File.Delete(file);
        // The file is gone now, so reading it is expected to show one dialog and leave the earlier
        // bytes in place.
        var seen = Answering(() => readfile.Invoke(form, new object[] { file, Buffer }), Reply(DialogResult.OK));
        Assert.Single(seen);
        Assert.Equal(0x12, Buffer[0]);
    }

    [Fact]
    public void PageAndLineButtonsMoveAndWrap()
    {
        // A 10 by 20 view makes a page of 200 bytes.
        Memory(0, 10, 20);
        Click("FwdPage");
        Assert.Equal(200, Box("Offset").Value);
        Click("BackPage");
        Click("BackPage");
        // Offsets wrap at 65536: 200 goes back to 0, then to 65336.
        Assert.Equal(65536 - 200, Box("Offset").Value);
        Click("FwdPage");
        Assert.Equal(0, Box("Offset").Value);

        Click("FwdLine");
        Assert.Equal(10, Box("Offset").Value);
        Get<ComboBox>("comboBoxLayout").SelectedIndex = 1;
        Click("FwdLine");
        // With layout 1 a line step is the height, 20, so 10 becomes 30.
        Assert.Equal(30, Box("Offset").Value);
        Click("BackLine");
        Click("BackLine");
        // 30 steps back to 10, then to -10, which wraps to 65526.
        Assert.Equal(65526, Box("Offset").Value);
    }

    [Fact]
    public void NotEmptyButtonsSkipZeroAndFFAndResetRestores()
    {
        Buffer[1] = 0xFF;
        Buffer[5] = 0x12;
        Memory(0, 10, 20);
        Click("FwdNotEmpty");
        // Byte 1 holds $FF and is skipped like a zero, so the first byte counted as not empty is
        // at 5.
        Assert.Equal(5, Box("Offset").Value);
        Box("Offset").Value = 9;
        Click("BackNotEmpty");
        Assert.Equal(5, Box("Offset").Value);

        Click("Reset");
        Assert.Equal(0, Box("Offset").Value);
        Assert.Equal(32, Box("Width").Value);
        Assert.Equal(32, Box("Height").Value);
    }

    [Fact]
    public void HexCheckboxTurnsBoxesHexadecimal()
    {
        Get<CheckBox>("checkBoxHex").Checked = true;
        foreach (string name in new[] { "Width", "Height", "Offset", "Palette" })
            Assert.True(Box(name).Hexadecimal);
        foreach (string name in new[] { "label4", "label5", "label6", "label9" })
            Assert.Equal("$", Get<Label>(name).Text);
    }

    [Fact]
    public void HexViewLoadsAndSkipsWidthAndHeight()
    {
        Get<ComboBox>("comboBoxView").SelectedIndex = 3;
        Buffer[0x1FE] = 5;
        Buffer[0x1FF] = 7;
        Memory(0x200, 32, 32);
        // In this view width and height come from the two bytes just before the offset.
        Click("Loadwh");
        Assert.Equal(5, Box("Width").Value);
        Assert.Equal(7, Box("Height").Value);
        // The same bytes 5 and 7 are expected to give width 1 and height 3 this way.
        Click("LoadwhXOR");
        Assert.Equal(1, Box("Width").Value);
        Assert.Equal(3, Box("Height").Value);
        Click("Skipwh");
        // The skip moves past 5 × 7 = 35 data bytes plus the two size bytes.
        Assert.Equal(0x200 + 35 + 2, Box("Offset").Value);
        Box("Offset").Value = 0x200;
        Click("SkipXORwh");
        Assert.Equal(0x200 + 3 + 2, Box("Offset").Value);

        Buffer[65528] = 5;
        Buffer[65529] = 7;
        Box("Offset").Value = 65530;
        Click("Skipwh");
        // 65530 + 35 + 2 = 65567, which wraps to 31.
        Assert.Equal(31, Box("Offset").Value);

        // at the last byte the height and the rows wrap to $0000
        Buffer[65535] = 9;
        Buffer[0] = 4;
        // With this setting the size bytes sit at the offset itself, so width is read from 65535
        // and height from byte 0.
        Get<ComboBox>("comboBoxNumPrecedingBytes").SelectedIndex = 0;
        Box("Offset").Value = 65535;
        Assert.Empty(Answering(() => Click("Loadwh")));
        Assert.Equal(4, Box("Height").Value);
        Click("Skipwh");
        // Width 9 and height 4 give 36 bytes with none added for size bytes; 65535 + 36 wraps to
        // 35.
        Assert.Equal(35, Box("Offset").Value);
        Box("Offset").Value = 65535;
        var panel = Get<Panel>("panel1");
        // Drawing the panel runs its paint handling, which is expected to fill the hex text box.
        using (var bitmap = new Bitmap(panel.Width, panel.Height))
            panel.DrawToBitmap(bitmap, new Rectangle(0, 0, panel.Width, panel.Height));
        Assert.Equal("09 04", Get<TextBox>("textBoxHexwh").Text);
    }

    [Fact]
    public void HexViewRefusesWidthOf152()
    {
        Get<ComboBox>("comboBoxView").SelectedIndex = 3;
        Buffer[0x1FE] = 152;
        Memory(0x200, 32, 32);
        // A width byte of 152 is expected to bring up one dialog and leave both boxes unchanged.
        var seen = Answering(() => Click("Loadwh"), Reply(DialogResult.OK));
        Assert.Single(seen);
        Assert.Equal(32, Box("Width").Value);
        Assert.Equal(32, Box("Height").Value);
    }

    [Fact]
    public void MemoryViewPaintsBothPixelsOfAByte()
    {
        Buffer[0] = 0x12;   // Reset palette: 1 is $F9, 2 is $07
        var panel = Get<Panel>("panel1");
        using (var bitmap = new Bitmap(panel.Width, panel.Height))
        {
            panel.DrawToBitmap(bitmap, new Rectangle(0, 0, panel.Width, panel.Height));
            // The two sampled points, x 2 and x 5, are expected to show the colours of the high
            // and low nibble of byte 0.
            Assert.Equal(Color.FromArgb(0x22, 0xFF, 0xFF).ToArgb(), bitmap.GetPixel(2, 2).ToArgb());
            Assert.Equal(Color.FromArgb(0xFF, 0x00, 0x00).ToArgb(), bitmap.GetPixel(5, 2).ToArgb());
        }
    }

    [Fact]
    public void PaletteFromMemoryFollowsTheOffsetAndWraps()
    {
        for (int i = 0; i < 16; i++) Buffer[0x100 + i] = (byte)(0x40 + i);
        Buffer[0] = 0x99;
        Buffer[65535] = 0x77;
        Box("Palette").Value = 0x100;
        Get<ComboBox>("comboBoxPalette").SelectedIndex = 0;
        // Palette mode 0 copies the 16 bytes at the palette offset.
        Assert.Equal(Buffer.Skip(0x100).Take(16), Get<byte[]>("colors"));

        Box("Palette").Value = 65535;
        // From 65535 the palette read wraps to bytes 0 and 1.
        Assert.Equal(new byte[] { 0x77, 0x99, 0x00 }, Get<byte[]>("colors").Take(3));

        Get<ComboBox>("comboBoxPalette").SelectedIndex = 2;
        Assert.Equal(new byte[] { 0x00, 0xFF, 0x70, 0x58, 0x0F, 0x3F, 0x51, 0xE8, 0x14, 0x90, 0x5D, 0x11, 0x1F, 0xA4, 0x0A, 0x67 },
            Get<byte[]>("colors"));
    }

    [Fact]
    public void AddAppendsTheDescribedSpriteOrNothingOnCancel()
    {
        Memory(100, 10, 20);
        Answering(() => Click("Add"), dialog =>
        {
            dialog.Controls.OfType<TextBox>().Single().Text = "ship";
            Press(dialog, "OK");
        });
        Assert.Equal(new[] { Line("ship", 100, 10, 20, "L") }, Sprites.Cast<string>());
        // Adding a sprite marks the list unsaved.
        Assert.False(Get<bool>("saved"));

        string shown = null;
        Box("Offset").Value = 200;
        Answering(() => Click("Add"), dialog =>
        {
            shown = dialog.Controls.OfType<TextBox>().Single().Text;
            Press(dialog, "Cancel");
        });
        // The next Add prefills the description with the last one, padded to 50.
        Assert.Equal("ship".PadRight(50), shown);
        Assert.Single(Sprites);
    }

    [Fact]
    public void AddAtAListedOffsetAsksFirst()
    {
        Sprites.Add(Line("ship", 100, 10, 20, "L"));
        Memory(100, 10, 20);
        // An offset already in the list brings up a question; answering No adds nothing.
        var seen = Answering(() => Click("Add"), Reply(DialogResult.No));
        Assert.Single(seen);
        Assert.Single(Sprites);
    }

    [Fact]
    public void ListShowsTheSelectedSprite()
    {
        Sprites.Add(Line("ship", 100, 10, 20, "L"));
        Sprites.Add(Line("bird", 300, 12, 34, "S"));
        Answering(() => Click("List"), Pick(1, "Show"));
        Assert.Equal(300, Box("Offset").Value);
        Assert.Equal(12, Box("Width").Value);
        Assert.Equal(34, Box("Height").Value);
        // The layout letter S is expected to select layout index 1.
        Assert.Equal(1, Get<ComboBox>("comboBoxLayout").SelectedIndex);
    }

    [Fact]
    public void ListDeletesTheSelectedSpriteAndCloseChangesNothing()
    {
        Sprites.Add(Line("ship", 100, 10, 20, "L"));
        Sprites.Add(Line("bird", 300, 12, 34, "S"));
        var seen = Answering(() => Click("List"), dialog => Press(dialog, "Close"));
        Assert.Single(seen);
        Assert.Equal(2, Sprites.Count);
        Assert.True(Get<bool>("saved"));
        Assert.Equal(0, Box("Offset").Value);

        // After Delete a second dialog opens and is closed with its Close button.
        seen = Answering(() => Click("List"), Pick(0, "Delete"), dialog => Press(dialog, "Close"));
        Assert.Equal(2, seen.Count);
        Assert.Equal(new[] { Line("bird", 300, 12, 34, "S") }, Sprites.Cast<string>());
        Assert.False(Get<bool>("saved"));
    }

    [Fact]
    public void LoadCancelledLeavesTheListUnsaved()
    {
        Sprites.Add(Line("ship", 100, 10, 20, "L"));
        Set("saved", false);
        // The first dialog is answered Yes; Answering cancels the second since only one answer is
        // given, so nothing is loaded.
        var seen = Answering(() => Click("Load"), Reply(DialogResult.Yes));
        Assert.Equal(2, seen.Count);
        Assert.Single(Sprites);
        Assert.False(Get<bool>("saved"));
    }
}
