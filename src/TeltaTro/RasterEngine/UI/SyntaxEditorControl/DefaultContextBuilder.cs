/*
 * Fills the completion list with every keyword from the raster calculator syntax provider except
 * those in Parameter or None groups. Each item carries the keyword's template, cursor offset from
 * the end and details.
 */
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
	class DefaultContextBuilder : IContextBuilder
	{
		public void BuildContext(RichSyntaxEditor editor, IntellisenseContext iContext)
		{
			// No trigger character is checked, so the full keyword list is rebuilt on every call.
			iContext.AutoCompleteItems.Clear();

			foreach (RasterCalcKeywordGroup group in RasterCalcSyntaxProvider.KeywordGroups)
			{
                if ((group.Category != RasterCalcKeywordGroup.GroupCategory.Parameter)
                        && (group.Category != RasterCalcKeywordGroup.GroupCategory.None))
                {
					foreach (RasterCalcKeyword kw in group.KeyWordsInGroup.Values)
					{
						var item = new AutoCompleteItem()
						{
							DisplayName = kw.Name,
							Template = kw.Template,
							CursorPosition = kw.CursorPosFromEnd,
							Description = kw.Details
						};
						iContext.AutoCompleteItems.Add(item);
					}
				}
			}
		}

		public bool BuildAlways
		{
			get { return false; }
		}

		
	}
}
