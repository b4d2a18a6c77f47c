/*
 * The parts of gridding's settings that name the point files' fields: the fields offered
 * (GriddingOutputFieldsSelectorVm: one chosen, SelectedValue, or several, SelectedItems, which the
 * view replaces and notifies), those to grid (SelectedFields) and the field to group the points by
 * (SelectedGroups, "none" first), which the gridding view edits through their own templates; the
 * projection of the points (GriddingProjectionSettings); the choices that the gridding settings
 * offer by their Strings texts (GriddingChoices); and the view that the multi-file input can call
 * back (IView).
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TeltaTro.RasterEngine.UI.Controls;
using TeltaTro.RasterEngine.UI.Resources;

namespace TeltaTro.RasterEngine.UI.ViewModels.Gridding
{
    public interface IView
    {
        void CallActionInView();
    }

    public class GriddingOutputFieldsSelectorVm : SelectorVM<string>
    {
        /// <summary>Offers the fields, the first of them chosen.</summary>
        public void SetFields(IEnumerable<string> fields)
        {
            ItemSource.Clear();
            foreach (var field in fields)
            {
                ItemSource.Add(field);
            }

            SelectedIndex = 0;
            SelectedItems = new ObservableCollection<string>(ItemSource.Take(1));
        }
    }

    public class SelectedFields : BaseVm
    {
        public SelectedFields()
        {
            GriddingOutputFields = new GriddingOutputFieldsSelectorVm();
        }

        public GriddingOutputFieldsSelectorVm GriddingOutputFields { get; private set; }
    }

    public class SelectedGroups : BaseVm
    {
        public SelectedGroups()
        {
            GriddingOutputFields = new GriddingOutputFieldsSelectorVm();
        }

        public GriddingOutputFieldsSelectorVm GriddingOutputFields { get; private set; }
    }

    public class GriddingProjectionSettings : BaseVm
    {
        public GriddingProjectionSettings()
        {
            VectorProjectionSetting = new ProjectionSettingVm(null);
        }

        [PropertyId("ID_Gridding_VectorProjection")]
        public ProjectionSettingVm VectorProjectionSetting { get; private set; }
    }

    public static class GriddingChoices
    {
        /// <summary>The choices keyPrefix0 ... keyPrefix(count - 1), shown by their Strings texts and valued by their number; the first chosen.</summary>
        public static KeyValueSelectorVm<string, int> Create(string keyPrefix, int count)
        {
            var choices = new KeyValueSelectorVm<string, int>();
            for (var i = 0; i < count; i++)
            {
                choices.AddValue(new KeyValuePair<string, int>(Strings.ResourceManager.GetString(keyPrefix + i), i));
            }

            choices.SelectedIndex = 0;
            return choices;
        }

        /// <summary>The members of the enum, shown by the Strings texts of keyPrefix and their names and valued by their number; the first chosen.</summary>
        public static KeyValueSelectorVm<string, byte> Create<T>(string keyPrefix)
        {
            var choices = new KeyValueSelectorVm<string, byte>();
            foreach (var value in Enum.GetValues(typeof(T)))
            {
                choices.AddValue(new KeyValuePair<string, byte>(Strings.ResourceManager.GetString(keyPrefix + value), Convert.ToByte(value)));
            }

            choices.SelectedIndex = 0;
            return choices;
        }
    }
}
