/*
 * The display settings templates of the ribbon's popup: the template files (*.xml) of a folder.
 * Hovering a template previews it (PreRenderSelectedTemplate, which PreRenderingInvoked marks);
 * clicking renders it (RenderSelectedTemplate) and keeps it as the raster's display
 * (StoreOriginalColorTransform); ResetToOriginalColorSettings ends a preview.
 * RefreshTemplatesCommand reads the folder again. The applied template is recorded in
 * AppliedTemplate.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;

namespace TeltaTro.RasterEngine.UI.ViewModels.Rendering
{
    public class TemplateDetail
    {
        public string TemplateName { get; set; }

        public string FilePath { get; set; }
    }

    public class DisplaySettingsViewModel : PopupViewModelBase
    {
        private string _appliedTemplate;

        public DisplaySettingsViewModel(string templateFolder)
        {
            TemplateFolder = templateFolder;
            Templates = new ObservableCollection<TemplateDetail>();
            RefreshTemplatesCommand = new RelayCommand(p => RefreshTemplates());
            PreRenderSelectedTemplate = new RelayCommand(p => AppliedTemplate = (string)p, p => Templates.Count > 0);
            RenderSelectedTemplate = new RelayCommand(p =>
            {
                AppliedTemplate = (string)p;
                StoreOriginalColorTransform();
            });
            RefreshTemplates();
        }

        public string TemplateFolder { get; private set; }

        public ObservableCollection<TemplateDetail> Templates { get; private set; }

        /// <summary>The template the raster is shown with now, a preview or the kept one.</summary>
        public string AppliedTemplate
        {
            get { return _appliedTemplate; }
            private set
            {
                _appliedTemplate = value;
                NotifyPropertyChanged();
            }
        }

        public string OriginalTemplate { get; private set; }

        public bool PreRenderingInvoked { get; set; }

        public ICommand RefreshTemplatesCommand { get; private set; }

        public ICommand PreRenderSelectedTemplate { get; private set; }

        public ICommand RenderSelectedTemplate { get; private set; }

        public void StoreOriginalColorTransform()
        {
            OriginalTemplate = AppliedTemplate;
        }

        public void ResetToOriginalColorSettings()
        {
            AppliedTemplate = OriginalTemplate;
        }

        private void RefreshTemplates()
        {
            Templates.Clear();
            var files = Directory.Exists(TemplateFolder) ? Directory.GetFiles(TemplateFolder, "*.xml") : new string[0];
            foreach (var file in files.OrderBy(f => f))
            {
                Templates.Add(new TemplateDetail { TemplateName = Path.GetFileNameWithoutExtension(file), FilePath = file });
            }
        }
    }
}
