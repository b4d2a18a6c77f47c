/*
 * Offers band-index completions after '[' in the raster calculator editor. The word before '[' is
 * matched to a calculator input alias, that input's raster info is read, and each band of its
 * selected field becomes an autocomplete item.
 */
using System;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
	class BandContextBuilder : IContextBuilder
	{
		public void BuildContext(RichSyntaxEditor editor, IntellisenseContext iContext)
		{
			//If InteractionKeyChar is not '[' then return
			if (iContext == null || iContext.InteractionKeyChar != '[')
				return;

			//if ContextualWord is null or empty then return
			if (string.IsNullOrWhiteSpace(iContext.ContextualWord))
				return;

			//clear autocomplete list
			iContext.AutoCompleteItems.Clear();

			//check if the VM is a calculator viewmodel
			if (!(editor.DataContext is CalculatorViewModel))
				return;

			CalculatorViewModel vm = editor.DataContext as CalculatorViewModel;
			CalculatorInputGrid selectedInput = null;
			foreach (var item in vm.Inputs)
			{
				if (item.Alias.Equals(iContext.ContextualWord))
				{
					selectedInput = item;
					break;
				}
			}

			if (selectedInput == null)
				return;

			// With no grid path there is no raster to read, so the list stays empty after the
			// earlier clear.
			if (string.IsNullOrEmpty(selectedInput.GridPath))
				return;

			RasterInfo info = RasterInfo.GetRasterInfo(selectedInput.GridPath);
			if (info == null)
				return;

			// The counter starts at -1 and is incremented first, so the first band gets index 0.
			// For example, bands "Red" and "Green" show as "[0] Red" and "[1] Green" and insert
			// "0" or "1".
			int i = -1;
			foreach (var band in info.FieldInfo[selectedInput.GridFieldIndex].BandInfo)
			{
				try
				{
					i++;
					var str = band.Name;
					var item = new AutoCompleteItem()
					{
						DisplayName = "[" + i + "] " + str,
						Template = i.ToString(),
						CursorPosition = 0,
						Description = "[" + i + "] " + str
					};
					iContext.AutoCompleteItems.Add(item);
				}
				catch (Exception)
				{
					continue;
				}
			}
		}

		public bool BuildAlways
		{
			get { return true; }
		}
	}
}
