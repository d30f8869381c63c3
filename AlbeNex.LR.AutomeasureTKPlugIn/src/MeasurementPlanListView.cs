/*
 * Shows the targets of a MeasurementPlan as rows of an owner-drawn details list, with an enable
 * checkbox, formatted range and angles in the units of a DisplayFormat, and colored scale-bar
 * swatches. The control listens to the plan through weak event handlers: a collection change
 * rebuilds every row, and a target property change refreshes only the matching rows. The public
 * move, delete and duplicate methods edit the plan itself and then restore the selection by index.
 * Row order always follows plan order because ReloadItems adds rows in enumeration order, and
 * SelectTarget and both move methods depend on that.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;
using AlbeNex.LR.AutomeasureTKPlugIn.Properties;

#endregion

namespace AlbeNex.LR.AutomeasureTKPlugIn
{
  internal partial class MeasurementPlanListView : UserControl
  {
    /// <summary>
    /// Links a list row to its plan target. InvalidateFix records whether MouseMove has already
    /// invalidated this row since the last full invalidation.
    /// </summary>
    private class TargetListViewItem : ListViewItem
    {
      public TargetListViewItem()
      {
        Target = null;
        InvalidateFix = false;
      }
      /// <summary>
      /// the target this item refers to
      /// </summary>
      public MeasurementPlanTarget Target { get; set; }

      public bool InvalidateFix{get;set;}
    }

    private MeasurementPlan _measurementPlan;

    public MeasurementPlanListView()
    {
      // The plan is set before InitializeComponent, while listViewMeasurementPlan is still null,
      // so the setter only attaches handlers and skips ReloadItems. The first real load happens
      // whenever the plan is next assigned or raises CollectionChanged.
      MeasurementPlan = new MeasurementPlan();
      InitializeComponent();
      listViewMeasurementPlan.OnCheckBoxClicked += new EventHandler<ItemCheckBoxClickedEventArgs>(ListViewMeasurementPlan_OnCheckBoxClicked);
      listViewMeasurementPlan.Invalidated += ListViewMeasurementPlan_Invalidated;
      RefreshColumnHeaders();
    }



    protected override void OnHandleDestroyed(EventArgs e)
    {
      // Handlers stay attached during a handle recreation. Only a final destroy detaches them, and
      // assigning null swaps in an empty plan, which removes the weak handlers from the previous
      // plan.
      if (!RecreatingHandle)
      {
        listViewMeasurementPlan.OnCheckBoxClicked -= ListViewMeasurementPlan_OnCheckBoxClicked;
        listViewMeasurementPlan.Invalidated -= ListViewMeasurementPlan_Invalidated;
        this.MeasurementPlan = null;
      }
      base.OnHandleDestroyed(e);
    }



    public MeasurementPlan MeasurementPlan
    {
      get { return _measurementPlan; }
      set
      {
        // The reference-equality early return keeps re-assigning the same plan from adding its
        // handlers a second time.
        if (value == this.MeasurementPlan) { return; } //nothing to change
        if (this.MeasurementPlan != null)
        {
          WeakEventManager<MeasurementPlan, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.RemoveHandler(this.MeasurementPlan, "CollectionChanged", MeasurementPlan_CollectionChanged);
          WeakEventManager<MeasurementPlan, TargetPropertyChangedEventArgs>.RemoveHandler(this.MeasurementPlan, "TargetPropertyChanged", MeasurementPlan_TargetPropertyChanged);
        }
        // Null is replaced by a new empty plan, so after construction the getter never returns
        // null and the handlers always have a source.
        _measurementPlan = value ?? new MeasurementPlan();
        
        // The weak event manager holds the handlers weakly, so a long-lived plan does not keep
        // this control alive. The event names must match the plan's event names exactly.
        WeakEventManager<MeasurementPlan, System.Collections.Specialized.NotifyCollectionChangedEventArgs>.AddHandler(this.MeasurementPlan, "CollectionChanged", MeasurementPlan_CollectionChanged);
        WeakEventManager<MeasurementPlan, TargetPropertyChangedEventArgs>.AddHandler(this.MeasurementPlan, "TargetPropertyChanged", MeasurementPlan_TargetPropertyChanged);

        if (listViewMeasurementPlan != null)
        {
          ReloadItems();
        }
      }
    }
    /// <summary>
    /// The items select in the list view as a stonghly type array
    /// </summary>
    public MeasurementPlanTarget[] SelectedTargets
    {
      get
      {
        var selectedTargets = new List<MeasurementPlanTarget>();

        // The order follows the SelectedItems collection. Every row is a TargetListViewItem
        // because ReloadItems creates only that type.
        foreach (TargetListViewItem item in listViewMeasurementPlan.SelectedItems)
        {
          selectedTargets.Add(item.Target);
        }

        return selectedTargets.ToArray();
      }
    }
    /// <summary>
    /// Selects a target in the list
    /// </summary>
    /// <param name="t">The target to be selected</param>
    /// <param name="select">Sets the target as selected</param>
    /// <param name="clearSelection">Clears any previous selection</param>
    /// <param name="ensureVisible">Scroll the list box as necessary to ensure the item visibility</param>
    public void SelectTarget(MeasurementPlanTarget t, bool select = true, bool clearSelection = true, bool ensureVisible = true)
    {
      if (clearSelection) { listViewMeasurementPlan.SelectedItems.Clear(); }

      if (t != null)
      {
        // The plan index is used directly as the list index, which only holds while rows mirror
        // plan order.
        int index = MeasurementPlan.IndexOf(t);

        if (select) { listViewMeasurementPlan.SelectedIndices.Add(index); }
        if (ensureVisible) { listViewMeasurementPlan.EnsureVisible(index); }
      }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public AlbeNex.LR.Core.DisplayFormat DisplayFormat
    {
      get { return _displayFormat; }
      set
      {
        // A null display format falls back to the shared instance, so later formatting calls never
        // see null.
        if (value != null)
        {
          _displayFormat = value;
        }
        else
        {
          _displayFormat = AlbeNex.LR.Core.DisplayFormat.TheInstance;
        }

        if (listViewMeasurementPlan != null)
        {
          // Item texts and headers are updated inside one BeginUpdate/EndUpdate pair, so the list
          // repaints once.
          listViewMeasurementPlan.BeginUpdate();
          RefreshItems();
          RefreshColumnHeaders();
          listViewMeasurementPlan.EndUpdate();
        }
      }
    }

    /// <summary>
    /// Moves the current selection up to an earlier position in the list
    /// </summary>
    public void MoveSelectionUp()
    {
      int[] selectedIndices = new int[listViewMeasurementPlan.SelectedIndices.Count];
      List<int> newIndexies = new List<int>();
      listViewMeasurementPlan.SelectedIndices.CopyTo(selectedIndices, 0);
      // Ascending order lets the leading run of selected rows that are already at the top stay in
      // place. For selection [0,1,3], rows 0 and 1 stay, leaving numIndexesHandled at 2, and row 3
      // moves to 2.
      Array.Sort(selectedIndices);
      listViewMeasurementPlan.BeginUpdate();
      int numIndexesHandled = 0;
      bool changed = false;
      foreach (int index in selectedIndices)
      {
        if (index > numIndexesHandled)
        {
          MeasurementPlanTarget target = MeasurementPlan[index];
          // The target's scale bar assignments are captured before the remove and added back after
          // the insert, so they remain tied to the moved target.
          ScaleBarAssignment[] scaleBars = MeasurementPlan.GetScaleBarsFor(target);
          MeasurementPlan.RemoveAt(index);
          MeasurementPlan.Insert(index - 1, target);
          newIndexies.Add(index - 1);
          foreach (ScaleBarAssignment scaleBar in scaleBars)
          {
            MeasurementPlan.AddScaleBar(scaleBar, scaleBar.Target1, scaleBar.Target2);
          }
          changed = true;
        }
        else
        {
          newIndexies.Add(index);
          numIndexesHandled++;
        }
      }

      // The selection is rebuilt from newIndexies instead of being kept on the row objects,
      // because the rows may be recreated by ReloadItems when the plan changes.
      if (changed)
      {
        listViewMeasurementPlan.SelectedIndices.Clear();
        foreach (int index in newIndexies) { listViewMeasurementPlan.SelectedIndices.Add(index); }
        listViewMeasurementPlan.EnsureVisible(newIndexies.Last());
      }


      listViewMeasurementPlan.EndUpdate();
    }

    /// <summary>
    /// Deletes the selected measurement paln targets
    /// </summary>
    public void DeleteSelected()
    {
      int[] selectedIndices = new int[listViewMeasurementPlan.SelectedIndices.Count];
      listViewMeasurementPlan.SelectedIndices.CopyTo(selectedIndices, 0);
      // Removing in descending order keeps the indices still to be removed valid. For [1,3], row 3
      // goes first, so row 1 has not shifted.
      Array.Sort(selectedIndices);
      Array.Reverse(selectedIndices);
      listViewMeasurementPlan.BeginUpdate();
      foreach (int index in selectedIndices)
      {
        MeasurementPlan.RemoveAt(index);
      }
      listViewMeasurementPlan.EndUpdate();
    }

    /// <summary>
    /// Moves the current selection down to an later position in the list
    /// </summary>
    public void MoveSelectionDown()
    {
      int[] selectedIndices = new int[listViewMeasurementPlan.SelectedIndices.Count];
      List<int> newIndexies = new List<int>();
      listViewMeasurementPlan.SelectedIndices.CopyTo(selectedIndices, 0);
      // Descending order lets the trailing run of selected rows at the bottom stay put. With 5
      // rows and selection [4,3,1], rows 4 and 3 stay, lastIndex drops to 2, and row 1 moves to 2.
      Array.Sort(selectedIndices);
      Array.Reverse(selectedIndices);
      listViewMeasurementPlan.BeginUpdate();
      int lastIndex = MeasurementPlan.Count - 1;
      bool changed = false;
      foreach (int index in selectedIndices)
      {
        if (index < lastIndex)
        {
          MeasurementPlanTarget target = MeasurementPlan[index];
          ScaleBarAssignment[] scaleBars = MeasurementPlan.GetScaleBarsFor(target);
          MeasurementPlan.RemoveAt(index);
          MeasurementPlan.Insert(index + 1, target);
          newIndexies.Add(index + 1);
          foreach (ScaleBarAssignment scaleBar in scaleBars)
          {
            MeasurementPlan.AddScaleBar(scaleBar, scaleBar.Target1, scaleBar.Target2);
          }
          changed = true;
        }
        else
        {
          newIndexies.Add(index);
          lastIndex--;
        }
      }

      if (changed)
      {
        listViewMeasurementPlan.SelectedIndices.Clear();
        foreach (int index in newIndexies) { listViewMeasurementPlan.SelectedIndices.Add(index); }
        // The first entry is the lowest moved position in descending order, so scrolling there
        // keeps the top of the moved block in view.
        listViewMeasurementPlan.EnsureVisible(newIndexies[0]);
      }

      listViewMeasurementPlan.EndUpdate();
    }

    /// <summary>
    /// Duplicates the currently selected targets
    /// </summary>
    public void DuplicateSelected(bool backSight = false)
    {
      int[] selectedIndices = new int[listViewMeasurementPlan.SelectedIndices.Count];
      listViewMeasurementPlan.SelectedIndices.CopyTo(selectedIndices, 0);
      Array.Sort(selectedIndices);
      var newTargets = new List<MeasurementPlanTarget>();
      listViewMeasurementPlan.BeginUpdate();
      foreach (int index in selectedIndices)
      {
        // Copies are appended to the end of the plan in ascending source order. They are then
        // selected by target reference, without clearing, so all of them end up selected together.
        newTargets.Add(MeasurementPlan[index].Duplicate(backSight));
        MeasurementPlan.Add(newTargets.Last());
      }
      listViewMeasurementPlan.SelectedIndices.Clear();
      foreach (MeasurementPlanTarget target in newTargets) { SelectTarget(target, true, false, true); }
      listViewMeasurementPlan.EndUpdate();
    }

    private void MeasurementPlan_TargetPropertyChanged(object sender, TargetPropertyChangedEventArgs e)
    {
      // Matching uses reference equality between e.NewValue and each row's target. Every matching
      // row is refreshed, and rows for other targets are left alone.
      object target = e.NewValue;
      foreach (TargetListViewItem item in listViewMeasurementPlan.Items)
      {
        if (target == item.Target) { RefreshItem(item); }
      }
    }
    /// <summary>
    /// Handles changes to the underlying measurement plan
    /// </summary>
    private void MeasurementPlan_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
      ReloadItems();
    }

    /// <summary>
    /// Reloads the items in the list view from the measurement plan
    /// </summary>
    private void ReloadItems()
    {
      listViewMeasurementPlan.Items.Clear();
      foreach (MeasurementPlanTarget target in MeasurementPlan)
      {
        TargetListViewItem item = new TargetListViewItem
        {
          Text = target.Name,
        };
        // A new ListViewItem already holds one subitem for its Text. Adding one per column gives
        // Columns.Count + 1 subitems, so indices 1 to 8 in RefreshItem exist. The last column's
        // subitem stays empty because DrawSubItem paints it.
        for (int n = 0; n < listViewMeasurementPlan.Columns.Count; n++)
        {
          item.SubItems.Add("");
        }
        item.Target = target;
        RefreshItem(item);
        listViewMeasurementPlan.Items.Add(item);
      }
    }

    /// <summary>
    /// Calls the <see cref="RefreshItem(MeasurementPlanListView.TargetListViewItem)"/> method for each item in the 
    /// list view
    /// </summary>
    private void RefreshItems()
    {
      foreach (TargetListViewItem item in listViewMeasurementPlan.Items)
      {
        RefreshItem(item);
      }
    }
    /// <summary>
    /// Refreshes a list view item after the underlying target has been changed
    /// </summary>
    private void RefreshItem(TargetListViewItem item)
    {
      MeasurementPlanTarget target = item.Target;
      item.InvalidateFix = false;
      // Subitem 0 is the checkbox column, which DrawSubItem paints from target.Enabled, so this
      // X/O text is never drawn there.
      item.Text = target.Enabled ? "X" : "O";
      item.SubItems[1].Text = target.Name;
      item.SubItems[2].Text = TargetTypePrefix.For(target.TargetType);
      item.SubItems[3].Text = TargetTypePrefix.FSBSAbbrevFor(target.AER);
      item.SubItems[4].Text = DisplayFormat.FormatLinearToString(DisplayFormat.LinearUnitsToUserUnits(target.Range));
      item.SubItems[5].Text = DisplayFormat.FormatAngleToString(DisplayFormat.AngularUnitsToUserUnits(target.Azimuth));
      item.SubItems[6].Text = DisplayFormat.FormatAngleToString(DisplayFormat.AngularUnitsToUserUnits(target.Elevation));
      // Quality is shown with one decimal, so 0.87 is displayed as "0.9".
      item.SubItems[7].Text = target.Quality.ToString("F1");
      // The column shows a diameter, so the stored radius is doubled before unit conversion.
      item.SubItems[8].Text = DisplayFormat.FormatLinearToString(DisplayFormat.LinearUnitsToUserUnits(target.Radius * 2));
      item.Checked = target.Enabled;
    }

    /// <summary>
    /// Refreshes items that match the specified target
    /// </summary>
    /// <param name="target">The measurement plan target that has changed</param>
    public void RefreshTarget(MeasurementPlanTarget target)
    {
      foreach (TargetListViewItem item in listViewMeasurementPlan.Items)
      {
        if (item.Target == target)
        {
          RefreshItem(item);
        }
      }
    }

    private void RefreshColumnHeaders()
    {
      // The header texts set at design time are replaced by a resource string plus the current
      // unit suffix. Column 7 (Quality) and the other columns keep their designer text.
      listViewMeasurementPlan.Columns[4].Text = Resources.Range + "," + DisplayFormat.LinearUnitsSuffix;
      listViewMeasurementPlan.Columns[5].Text = Resources.Az + "," + DisplayFormat.AngularUnitsSuffix;
      listViewMeasurementPlan.Columns[6].Text = Resources.El + "," + DisplayFormat.AngularUnitsSuffix;
      listViewMeasurementPlan.Columns[8].Text = Resources.Diameter + "," + DisplayFormat.LinearUnitsSuffix;
    }

    private AlbeNex.LR.Core.DisplayFormat _displayFormat = AlbeNex.LR.Core.DisplayFormat.TheInstance;

    #region Events

    public event EventHandler OnSelectionChanged;

    #endregion

    #region Control event handling



    private void listViewMeasurementPlan_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The inner list view is passed on as the sender, not this control.
      if (OnSelectionChanged != null)
        OnSelectionChanged(sender, e);
    }

    private void ListViewMeasurementPlan_OnCheckBoxClicked(object sender, ItemCheckBoxClickedEventArgs e)
    {
      if (listViewMeasurementPlan.SelectedItems.Count == 0) { return; }
      // The new state is the inverse of the clicked row's target, and it is applied to every
      // selected row. Clicking one box therefore sets the whole selection to one value, even when
      // the selection had mixed states.
      bool newState = !((TargetListViewItem)e.Item).Target.Enabled;
      foreach (TargetListViewItem item in listViewMeasurementPlan.SelectedItems)
      {
        item.Target.Enabled = newState;
      }
      // The whole list is invalidated so every changed checkbox is repainted from the updated
      // Enabled values.
      listViewMeasurementPlan.Invalidate();
    }

    private void listViewMeasurementPlan_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
    {
      MeasurementPlanTarget target = ((TargetListViewItem)e.Item).Target;
      // The last column draws one square per scale bar, each barSize wide with a 4-pixel gap. For
      // a cell with Left 0, Right 30 and Height 18, barSize is 16. The first square sits at x=1,
      // the second is clipped to width 8 at x=21, and a third would get a negative width and be
      // skipped.
      if (e.ColumnIndex == listViewMeasurementPlan.Columns.Count - 1)
      {
        ScaleBarAssignment[] barsForTarget = MeasurementPlan.GetScaleBarsFor(target);
        int barSize = e.Bounds.Height - 2;
        int x = e.Bounds.Left + 1;
        int y = e.Bounds.Top + 1;
        foreach (ScaleBarAssignment barFor in barsForTarget)
        {
          int w = barSize;
          // A square that would cross the right edge is narrowed. Once the width goes negative, x
          // no longer advances, so every later bar is skipped too.
          if (x + w > e.Bounds.Right) { w = e.Bounds.Right - x - 1; }
          if (w >= 0)
          {
            // A bar with one color is drawn as a filled square. A bar with two colors is split
            // along a diagonal, with Color1 in the upper-left part and Color2 in the lower-right
            // part.
            if (barFor.Color1 == barFor.Color2)
            {
              using (SolidBrush brush = new SolidBrush(barFor.Color1))
              {
                e.Graphics.FillRectangle(brush, x, y, w, barSize);
                e.Graphics.DrawRectangle(SystemPens.WindowText, x, y, w, barSize);
              }
            }
            else
            {
              Point[] triangle1;
              Point[] triangle2;
              if (w == barSize)
              {
                triangle1 = new Point[] { new Point(x, y), new Point(x + w, y), new Point(x, y + barSize) };
                triangle2 = new Point[] { new Point(x, y + barSize), new Point(x + w, y), new Point(x + w, y + barSize) };
              }
              else
              {
                // For a clipped square, the split line still runs at 45 degrees from the
                // bottom-left corner, ending at height barSize - w on the cut edge. This way the
                // clipped swatch looks like the left part of a full one.
                triangle1 = new Point[] { new Point(x, y), new Point(x + w, y), new Point(x + w, y + barSize - w), new Point(x, y + barSize) };
                triangle2 = new Point[] { new Point(x, y + barSize), new Point(x + w, y + barSize - w), new Point(x + w, y + barSize), new Point(x, y + barSize) };
              }
              using (SolidBrush brush = new SolidBrush(barFor.Color1))
              {
                e.Graphics.FillPolygon(brush, triangle1);
                e.Graphics.DrawPolygon(SystemPens.WindowText, triangle1);
              }
              using (SolidBrush brush = new SolidBrush(barFor.Color2))
              {
                e.Graphics.FillPolygon(brush, triangle2);
                e.Graphics.DrawPolygon(SystemPens.WindowText, triangle2);
              }
            }
            x += barSize + 4;
          }
        }
      }
      else if (e.ColumnIndex == 0)
      {
        Graphics g = e.Graphics;
        // The checkbox glyph is drawn from target.Enabled and centered in the cell, independent of
        // item.Checked.
        System.Windows.Forms.VisualStyles.CheckBoxState s = (target.Enabled) ? System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal : System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal;
        Size checkBoxSize = CheckBoxRenderer.GetGlyphSize(g, s);
        int x = e.Bounds.X + (e.Bounds.Width - checkBoxSize.Width) / 2;
        int y = e.Bounds.Y + (e.Bounds.Height - checkBoxSize.Height) / 2;
        CheckBoxRenderer.DrawCheckBox(g, new Point(x, y), s);
      }
      else
      {
        e.DrawDefault = true;
      }
    }

    private void listViewMeasurementPlan_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
    {
      e.DrawDefault = true;
    }

    private void listViewMeasurementPlan_DrawItem(object sender, DrawListViewItemEventArgs e)
    {
      // Only the row background and selection fill are painted here. The text comes from
      // DrawSubItem through DrawDefault.
      e.DrawBackground();
      bool selected = e.Item.Selected;
      if (this.Enabled)
      {
        // While the control is enabled, a selected row uses the highlight color only when the list
        // has focus, and otherwise the control color. Unselected rows keep the plain background.
        if (selected)
        {
          bool focused = listViewMeasurementPlan.Focused;
          e.Graphics.FillRectangle((focused) ? SystemBrushes.Highlight : SystemBrushes.Control, e.Bounds);
        }
      }
      else
      {
        // While the control is disabled, every row is filled: with the highlight color if
        // selected, and with the control color otherwise.
        e.Graphics.FillRectangle((selected) ? SystemBrushes.Highlight : SystemBrushes.Control, e.Bounds);
      }
    }

    private void listViewMeasurementPlan_MouseMove(object sender, MouseEventArgs e)
    {
      // Each row is invalidated only once per hover, until the next invalidation of the list
      // clears the flags.
      TargetListViewItem item = (TargetListViewItem)listViewMeasurementPlan.GetItemAt(e.X, e.Y);
      if (item != null && !item.InvalidateFix)
      {
        // Invalidate raises the Invalidated event at once, which resets every flag. The flag is
        // set only after this call, so the reset does not undo it.
        listViewMeasurementPlan.Invalidate(item.Bounds);
        item.InvalidateFix = true;
      }

    }

    private void UpdateToolTip(MouseEventArgs e)
    {
      TargetListViewItem item = listViewMeasurementPlan.GetItemAt(e.X, e.Y) as TargetListViewItem;
      ListViewHitTestInfo hitInfo = listViewMeasurementPlan.HitTest(e.X, e.Y);
      string text = "TESTING";

      if (item != null)
      {
        if (item.SubItems.IndexOf(hitInfo.SubItem) == 7)
        {
          text = "SCALE BAR INFO";
        }

        item.ToolTipText = text;
      }
    }

    void ListViewMeasurementPlan_Invalidated(object sender, InvalidateEventArgs e)
    {
      // After any invalidation of the list, every row becomes eligible again for the single
      // re-invalidation that MouseMove performs.
      foreach (TargetListViewItem item in listViewMeasurementPlan.Items)
      {
        item.InvalidateFix = false;
      }
    }

    #endregion
  }
}
