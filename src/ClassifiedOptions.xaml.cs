/*
 * Code-behind for the interval editing panel and a row validation rule. SetIntervals_OnClick finds
 * the topmost PropertyGrid, swaps its sibling button bars, collapses the container footer and adds
 * an "Intervals" tab bound to the view model's interval setup; when that tab unloads, uc_Unloaded
 * swaps the bars back. DataGrid_OnCellEditEnding parses an edited limit, copies it into the
 * neighbouring line so adjacent intervals share a boundary, pushes the cell to its source and sets
 * the view model's IsValid. The thumb resizes the panel, and leaving the panel commits any pending
 * edit. ValidateIntervalValue turns each line's validity flags into a row-level validation error.
 */
using TeltaTro.RasterEngine.UI.Helpers;
using TeltaTro.RasterEngine.UI.Models;
using TeltaTro.RasterEngine.UI.Resources;
using TeltaTro.RasterEngine.UI.ViewModels;
using TeltaTro.RasterEngine.UI.ViewModels.Analysis;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;


namespace TeltaTro.RasterEngine.UI.Controls
{
  public partial class ClassifiedOptions
  {
    public ClassifiedOptions()
    {
      InitializeComponent();
    }

    private void SetIntervals_OnClick(object sender, RoutedEventArgs e)
    {
      try
      {
        var grid = PropertyGrid.FindTopmostPropertyGridInVisualTree(Parent);
        // The casts assume the grid's parent's parent's parent is a RasterContainer; any other
        // layout throws InvalidCastException, which the catch block logs, so no tab is added.
        if (grid != null)
        {
          var viewModel = grid.DataContext as ClassifiedViewModel;
          if (viewModel != null)
          {
            ToggleApplyButton(grid);
            ((RasterContainer)((FrameworkElement)((FrameworkElement)grid.Parent).Parent).Parent).FooterVisibility = Visibility.Collapsed;
            var uc = new ClassifiedIntervalSetup
            {
              VerticalAlignment = VerticalAlignment.Top,
              VerticalContentAlignment = VerticalAlignment.Top,
              HorizontalAlignment = HorizontalAlignment.Left,
              HorizontalContentAlignment = HorizontalAlignment.Left,
              ParentViewModel = viewModel.ClassifiedOptions,
              DataContext = viewModel.ClassifiedOptions.IntervalSetupVm
            };
            // When the setup tab leaves the visual tree, this handler restores the button bars
            // that ToggleApplyButton swapped.
            uc.Unloaded += uc_Unloaded;
            grid.AddTab("Intervals", uc, false);
          }
        }
      }
      catch (Exception ex)
      {
        LogUtil.WriteLog(ex);
      }
    }

    private void InputPanel_PreviewKeyDown(object sender, KeyEventArgs e)
    {
    }

    private void uc_Unloaded(object sender, RoutedEventArgs e)
    {
      try
      {
        // Parent is null once this control has left the tree, and then there is no grid to search
        // from.
        if (Parent != null)
        {
          var grid = PropertyGrid.FindTopmostPropertyGridInVisualTree(Parent);
          ShowApplyButton(grid);
        }
      }
      catch (Exception ex)
      {
        LogUtil.WriteLog(ex);
      }

    }

    /// <summary>
    /// Walks the visual children of the grid's parent and checks every locally set property value
    /// on each one, such as a Name. A child with a value whose text is "MainButtons" is hidden and
    /// one with "LocalButtons" is shown. Hidden still reserves layout space, so the bars can swap
    /// without the layout moving.
    /// </summary>
    private static void ToggleApplyButton(PropertyGrid grid)
    {
      try
      {
        if (grid == null || grid.Parent == null)
        {
          return;
        }
        var childCount = VisualTreeHelper.GetChildrenCount(grid.Parent);
        for (var i = 0; i < childCount; i++)
        {
          var child = VisualTreeHelper.GetChild(grid.Parent, i);
          var localenum = child.GetLocalValueEnumerator();
          while (localenum.MoveNext())
          {
            if (localenum.Current.Value.ToString().Equals("MainButtons"))
            {
              // SetCurrentValue changes the value without replacing its source, so a binding or
              // style on Visibility is kept.
              child.SetCurrentValue(VisibilityProperty, Visibility.Hidden);
            }

            if (localenum.Current.Value.ToString().Equals("LocalButtons"))
            {
              child.SetCurrentValue(VisibilityProperty, Visibility.Visible);
            }
          }
        }
      }
      catch (Exception ex)
      {
        LogUtil.WriteLog(ex);
      }

    }

    /// <summary>
    /// Mirror of ToggleApplyButton: shows the "MainButtons" child and hides the "LocalButtons"
    /// child, undoing the swap.
    /// </summary>
    private static void ShowApplyButton(PropertyGrid grid)
    {
      try
      {
        if (grid == null || grid.Parent == null)
        {
          return;
        }
        var childCount = VisualTreeHelper.GetChildrenCount(grid.Parent);
        for (var i = 0; i < childCount; i++)
        {
          var child = VisualTreeHelper.GetChild(grid.Parent, i);
          var localenum = child.GetLocalValueEnumerator();
          while (localenum.MoveNext())
          {
            if (localenum.Current.Value.ToString().Equals("MainButtons"))
            {
              child.SetCurrentValue(VisibilityProperty, Visibility.Visible);
            }

            if (localenum.Current.Value.ToString().Equals("LocalButtons"))
            {
              child.SetCurrentValue(VisibilityProperty, Visibility.Hidden);
            }
          }
        }
      }
      catch (Exception ex)
      {
        LogUtil.WriteLog(ex);
      }

    }

    /// <summary>
    /// The new height is the current rendered height plus the drag distance, e.g. 200 + (-30) =
    /// 170. A result below zero makes the Height setter throw ArgumentException, which is logged,
    /// and the size stays as it was.
    /// </summary>
    private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
    {
      try
      {
        GridPanel.Height = GridPanel.ActualHeight + e.VerticalChange;
        IntervalDataGrid.Height = IntervalDataGrid.ActualHeight + e.VerticalChange;
      }
      catch (Exception ex)
      {
        LogUtil.WriteLog(ex);
      }
    }

    /// <summary>
    /// Handles only limit edits made inside a PropertyGrid whose DataContext is a
    /// ClassifiedViewModel. Any other case returns early and leaves IsValid unchanged.
    /// </summary>
    private void DataGrid_OnCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
    {
      try
      {
        bool resetCellError = true;
        decimal Value;
        var dg = (DataGrid)sender;
        var grid = PropertyGrid.FindTopmostPropertyGridInVisualTree(Parent);
        if (grid == null)
        {
          return;
        }

        var vm = grid.DataContext as ClassifiedViewModel;
        if (vm == null)
        {
          return;
        }

        if (vm.IntervalType.SelectedIndex == 1)
        {
          return;
        }

        var data = dg.DataContext as ClassifiedOptionsVm;
        var line = e.Row.Item as IntervalLine;
        if (line == null || data == null)
        {
          return;
        }

        var lineIndex = data.IntervalLineList.IndexOf(line);
        // The row's first binding expression, which UpdateSource later pushes into the
        // IntervalLine.
        var bindingToProperty = e.Row.BindingGroup.BindingExpressions[0];
        IntervalLine previousLine = null;
        IntervalLine nextLine = null;
        // Find neighbouring items
        if (lineIndex > 0)
        {
          previousLine = data.IntervalLineList[lineIndex - 1];
        }

        if (lineIndex < data.IntervalLineList.Count - 1)
        {
          nextLine = data.IntervalLineList[lineIndex + 1];
        }

        // DisplayIndex is the on-screen position, so if a user reorders the columns a different
        // branch handles the edit.
        if (e.Column.DisplayIndex == 0) //Lower Limit Column
        {
          if (Decimal.TryParse(((TextBox)e.EditingElement).Text, out Value))
          {
            bool lowerLimitIsValid = true;
            if (previousLine != null && (Value < previousLine.LowerLimit) && resetCellError)
            {
              line.LowerLimitIsValid = false;
              lowerLimitIsValid = false;
            }
            if (previousLine == null && lineIndex == 0 && (Value < data.ClassificationData.InputIntervalMin) && resetCellError)
            {
              line.LowerLimitIsValid = false;
              lowerLimitIsValid = false;
            }

            if ((Value >= line.UpperLimit) && resetCellError)
            {
              line.LowerLimitIsValid = false;
              lowerLimitIsValid = false;
            }

            if (lowerLimitIsValid)
            {
              line.IsIntervalLineValid = true;
              line.LowerLimitIsValid = true;
              // Links the boundary: editing row 2's lower limit to 10 sets row 1's UpperLimit to
              // 10, so the two intervals meet.
              if (previousLine != null && Value != previousLine.UpperLimit)
              {
                previousLine.UpperLimit = Value;
              }
              // With a single line there is no neighbour to update, so the value is written to the
              // line itself.
              if (lowerLimitIsValid && data.IntervalLineList.Count == 1)
              {
                line.LowerLimit = Value;
              }

              bindingToProperty.UpdateSource();
              dg.ItemsSource = data.IntervalLineList;
              vm.IsValid = true;
            }
            else
            {
              vm.IsValid = false;
            }
          }
          else
          {
            // When the text does not parse, the grid stays valid only if the edit was cancelled. A
            // committed, non-numeric value marks the view model invalid.
            vm.IsValid = e.EditAction == DataGridEditAction.Cancel;
          }
        }
        if (e.Column.DisplayIndex == 1) // Upper Limit Column
        {
          if (Decimal.TryParse(((TextBox)e.EditingElement).Text, out Value))
          {
            bool upperLimitIsValid = true;
            if (previousLine != null && (Value <= line.LowerLimit) && resetCellError)
            {
              line.UpperLimitIsValid = false;
              upperLimitIsValid = false;
            }
            if (previousLine == null && lineIndex == 0 && (Value <= line.LowerLimit) && resetCellError)
            {
              line.UpperLimitIsValid = false;
              upperLimitIsValid = false;
            }
            if (nextLine != null && (Value > nextLine.UpperLimit) && resetCellError)
            {
              line.UpperLimitIsValid = false;
              upperLimitIsValid = false;
            }
            if (nextLine == null && lineIndex == data.IntervalLineList.Count - 1 && (Value > data.ClassificationData.InputIntervalMax) && resetCellError)
            {
              line.UpperLimitIsValid = false;
              upperLimitIsValid = false;
            }
            if (upperLimitIsValid)
            {
              line.IsIntervalLineValid = true;
              line.UpperLimitIsValid = true;
              // Mirror of the lower limit branch: an upper limit of 20 on row 1 becomes row 2's
              // LowerLimit.
              if (nextLine != null && Value != nextLine.LowerLimit)
              {
                nextLine.LowerLimit = Value;
              }

              if (upperLimitIsValid && data.IntervalLineList.Count == 1)
              {
                line.UpperLimit = Value;
              }

              bindingToProperty.UpdateSource();
              dg.ItemsSource = data.IntervalLineList;
              vm.IsValid = true;
            }
            else
            {
              vm.IsValid = false;
            }
          }
          else
          {
            // As with the lower limit, non-numeric text is accepted only when the edit is
            // cancelled.
            vm.IsValid = e.EditAction == DataGridEditAction.Cancel;
          }
        }

        // For the value and class name columns, the edited class name is written straight to the
        // line only when there is one line and ClassifiedTypes is at index 1. In every case the
        // cell is then pushed to its source.
        if (e.Column.DisplayIndex > 1)
        {
          if (data.IntervalLineList.Count == 1 && vm.ClassifiedTypes.SelectedIndex == 1)
          {
            line.NewClassName = ((TextBox)e.EditingElement).Text;
          }
          bindingToProperty.UpdateSource();
        }
      }
      catch (Exception)
      {
      }
    }

    /// <summary>
    /// Commits the cell first and then the row, so leaving the panel does not leave a half-edited
    /// value in the grid.
    /// </summary>
    private void GridPanel_MouseLeave(object sender, MouseEventArgs e)
    {
      IntervalDataGrid.CommitEdit(DataGridEditingUnit.Cell, true);
      IntervalDataGrid.CommitEdit(DataGridEditingUnit.Row, true);
      IntervalDataGrid.InvalidateVisual();
    }
  }

  /// <summary>
  /// Row-level rule that reads the flags set by DataGrid_OnCellEditEnding. A row fails when any of
  /// its three validity flags is false, and the failure text comes from the resource strings.
  /// </summary>
  public class ValidateIntervalValue : ValidationRule
  {
    public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
    {
      try
      {
        // Single-value validation passes straight through. Only the whole-row BindingGroup is
        // checked.
        if (!(value is BindingGroup))
        {
          return ValidationResult.ValidResult;
        }
        var item = ((DataGridRow)((BindingGroup)value).Owner).Item as BaseIntervalItem;
        if (item != null)
        {
          if (!item.UpperLimitIsValid || !item.LowerLimitIsValid || !item.IsIntervalLineValid)
          {
            return new ValidationResult(false, Strings.ResourceManager.GetString("Classified_Options_Invalid_value"));
          }
        }
      }
      catch (Exception)
      {
      }


      return ValidationResult.ValidResult;
    }
  }
}
