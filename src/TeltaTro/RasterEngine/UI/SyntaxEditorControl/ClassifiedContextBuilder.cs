using System;
using System.IO;
using System.Windows.Media;
using TeltaTro.RasterEngine.Common;
using TeltaTro.RasterEngine.IO;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
	class ClassifiedContextBuilder : IContextBuilder
	{
		public void BuildContext(RichSyntaxEditor editor, IntellisenseContext iContext)
		{
			//If interaction key is not '=' then don't proceed
			if (iContext == null || iContext.InteractionKeyChar != '=')
				return;

			if (string.IsNullOrWhiteSpace(iContext.ContextualWord))
				return;

			//clear autocomplete list
			iContext.AutoCompleteItems.Clear();

			if (editor.FindSyntaxWord(iContext.ContextualWord) == null)
				return;

			//Get input path
			String inputPath = editor.FindSyntaxWord(iContext.ContextualWord).Item3;

			if (string.IsNullOrWhiteSpace(inputPath))
				return;

			//Check if input path is not null or empty string and the file exists or not
			if (!File.Exists(inputPath))
				return;

			RasterInfo info = RasterInfo.GetRasterInfo(inputPath);
			if (info == null)
				return;

			//check if any input raster has a classified (integral) field
			//if dont have then return
			bool isInputRasterClassified = false;
			foreach (var field in info.FieldInfo)
			{
				if (field.Type == RasterFieldType.Classified)
				{
					isInputRasterClassified = true;
					break;
				}
			}
			if (!isInputRasterClassified)
				return;

			CalculatorViewModel vm = editor.DataContext as CalculatorViewModel;
			CalculatorInputGrid selectedInput = null;
			if (vm != null)
			{
				foreach (var item in vm.Inputs)
				{
					if (item.Alias.Equals(iContext.ContextualWord))
					{
						selectedInput = item;
						break;
					}
				}
			}

			uint fieldIndex = 0;  //Default is field at index 0 in the selected Raster dataset
			if (selectedInput != null)
			{
				fieldIndex = (uint)selectedInput.GridFieldIndex;
			}

			//Open the input raster
			IRasterOpenArgs openArgs = new RasterOpenArgs();
			openArgs.AccessMode = RasterAccessMode.ReadOnly;
			openArgs.CacheMode = RasterCacheMode.DiskCache;
			IRasterDataset inputIRasterDataset = RasterDatasetFactory.Open(inputPath, openArgs);

			//calculate statistics for the raster
			inputIRasterDataset.GetStatistics(0, 0, 0, RasterStatisticsMode.Approximate, false, uint.MaxValue, null);

			//iterate through class tables of the input raster
			foreach (var classTable in inputIRasterDataset.ClassTables)
			{
				if (classTable.FieldIndex == fieldIndex)
				{
					//Find the index of the fields that represents the values to be displayed in the intellisense
					int fldIndex = -1, j = 0;
					foreach (var fld in classTable.Info.Fields)
					{
						if (fld.FieldType == TableFieldType.String)
						{
							fldIndex = j;
							break;
						}
						j++;
					}

					//If such a field exists then Add each class as an entry in the intellisense list
					if (fldIndex != -1)
					{
						foreach (var tableRecord in classTable.TableRecords)
						{
							try
							{
								//Get the field values for the particular record
								String str = tableRecord.RecordFields[fldIndex] as String;

								//Define the item to be added in the Intellsense list
								var item = new AutoCompleteItem()
								{
									DisplayName = str,
									Template = "\"" + str + "\"",
									CursorPosition = 0,
									Description = str
								};
								iContext.AutoCompleteItems.Add(item);
							}
							catch (Exception)
							{
								continue;
							}
						}
					}
				}
			}

			//close the input raster
			if (inputIRasterDataset != null)
				inputIRasterDataset.Close(null);
		}

		public bool BuildAlways
		{
			get { return true; }
		}
	}
}
