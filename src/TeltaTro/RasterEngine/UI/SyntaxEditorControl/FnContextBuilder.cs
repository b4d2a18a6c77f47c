/*
 * Builds parameter hints after '(' in the raster calculator editor. If the word before it is a
 * keyword in a Function group, one ParameterListItem is added per entry in its parameter list set.
 * Each parameter is rendered as its two tuple parts joined by a space.
 */
using System;
using System.Collections.Generic;
using TeltaTro.RasterEngine.UI.ViewModels;

namespace TeltaTro.RasterEngine.UI.SyntaxEditorControl
{
	class FnContextBuilder : IContextBuilder
	{
		public void BuildContext(RichSyntaxEditor editor, IntellisenseContext iContext)
		{
			//If InteractionKeyChar is not '(' then return
			if (iContext == null || iContext.InteractionKeyChar != '(')
				return;

			//if ContextualWord is null or empty then return
			if (string.IsNullOrWhiteSpace(iContext.ContextualWord) )
			{
				return;
			}

			if (iContext.InteractionMode == IntellisenseInteractionMode.None)
						return;

			//If ContextualWord is a function, then add its parameter list to the Intellisense context's collection
			foreach(RasterCalcKeywordGroup group in RasterCalcSyntaxProvider.KeywordGroups)
			{
				if (group.Category == RasterCalcKeywordGroup.GroupCategory.Function)
				{
					RasterCalcKeyword entry = null;
					// The lookup uses the exact contextual word as the key. ParameterListItems is
					// not cleared here, so hints are added to any already present.
					if (group.KeyWordsInGroup.TryGetValue(iContext.ContextualWord, out entry))
					{
						if (entry.HasParameters)
						{
							foreach(List<Tuple<string,string>> paraList in entry.ParameterListSet)
							{
								ParameterListItem item = new ParameterListItem()
								{
									MethodName= entry.Name,
									ReturnType= entry.ReturnType,
									Description= entry.Details,

									ParamatersOpeningChar='(',
									ParamatersClosingChar=')'
								};

								// For example, a tuple ("double", "x") gives the parameter text
								// "double x".
								foreach(Tuple<string,string> para in paraList)
								{
									item.Parameters.Add(para.Item1 + " " + para.Item2);
								}
								iContext.ParameterListItems.Add(item);
							}
						}
					}
				}
			}
		}

		public bool BuildAlways
		{
			get { return true; }
		}
	}
}
