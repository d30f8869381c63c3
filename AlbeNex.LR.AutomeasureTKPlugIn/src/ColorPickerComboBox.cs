/*
 * Owner-drawn drop-down list of the colors in ColorUtil.NamedColors, each drawn as a bordered
 * swatch beside its name. The items are loaded when the control is created, and the draw handler
 * reads the same array by index, so both must stay in the same order. Selection is exposed as a
 * Color and as a name; colors set from outside pass through ColorUtil.ClosestNamedColor first.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
  internal class ColorPickerComboBox : ComboBox
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    #region OnCreateControl, OnDrawItem and other similar methods.

    private Color[] Colors
    {
      get
      {
        return ColorUtil.NamedColors;
      }
    }

    public ColorPickerComboBox()
    {
      InitializeComponent();

      // A fixed-height owner-draw list makes DrawItem fire for every entry, and the DropDownList
      // style stops the user from typing free text.
      DropDownStyle = ComboBoxStyle.DropDownList;
      DrawMode      = DrawMode.OwnerDrawFixed;
      DrawItem     += OnDrawItem;
    }

    protected override void OnCreateControl()
    {
      base.OnCreateControl();
      // Cleared first so that a recreated control does not add the colors a second time.
      Items.Clear();
      Items.AddRange(ColorUtil.NamedColors.Cast<object>().ToArray());
    }

    protected void OnDrawItem(object sender, DrawItemEventArgs e)
    {
      // Index is -1 when there is no item to draw, so nothing is painted in that case.
      if (e.Index >= 0)
      {
        var color = Colors[e.Index];

        e.DrawBackground(); // Make it match the themed ComboBox.

        var r = new Rectangle()
        {
          X = e.Bounds.X + 2,
          Y = e.Bounds.Y + 2,
          Width = 18,
          Height = e.Bounds.Height - 5
        };

        e.Graphics.FillRectangle(new SolidBrush(color), r);
        e.Graphics.DrawRectangle(SystemPens.WindowText, r);

        Brush brush;
        // Selected rows use the highlight text brush so the name stays readable over the
        // background drawn above.
        if ((e.State & DrawItemState.Selected) != 0)
        {
          brush = SystemBrushes.HighlightText;
        }
        else
        {
          brush = SystemBrushes.WindowText;
        }


        // The vertical offset centers the text. For example, a 20-pixel row with a 15-pixel font
        // starts 2 pixels down after integer division.
        e.Graphics.DrawString(color.Name, Font, brush, e.Bounds.X + r.X + r.Width + 2, e.Bounds.Y + (e.Bounds.Height - Font.Height) / 2);

        if ((e.State & DrawItemState.NoFocusRect) == 0)
        {
          e.DrawFocusRectangle();
        }
      }
    }

    #endregion

    public Color SelectedItem
    {
      get
      {
        var item = base.SelectedItem;
        if (item == null)
        {
          return Color.Black; //return default
        }
        else
        {
          return (Color)item;
        }
      }
      set
      {
        base.SelectedItem = ColorUtil.ClosestNamedColor(value);
      }
    }

    public string SelectedText
    {
      get
      {
        if (SelectedIndex >= 0)
        {
          return SelectedItem.Name;
        }
        else
        {
          return string.Empty;
        }

      }
      set
      {
        var namedColor = Colors.FirstOrDefault(x => x.Name == value);
        // FirstOrDefault returns a default Color when no name matches, so comparing the names
        // tells a real match apart from that default.
        if (namedColor.Name == value)
        {
          //found named color
          SelectedItem = namedColor;
        }

        //try by string in general color name
        SelectedItem = Color.FromName(value);
      }
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
    }

    #endregion
  }
}
