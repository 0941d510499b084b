/*
 * View model for renaming a stored project. Setting ProjectToEdit fills in the window title and
 * the editable name. The edit command writes the name back into that same DatabaseProject object
 * and passes it to IProjectService.EditProject. Both commands set DialogResult and close through
 * Window, so Window and ProjectToEdit must be assigned before either command runs.
 */
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using MvvmDialogs;
using gardaNix.PortalGenius.Database.Domain;
using gardaNix.PortalGenius.DataServices;

namespace gardaNix.PortalGenius.Desktop.Controls.Project.ViewModels
{
    internal class EditProjectDialogViewModel : MvxViewModel, IModalDialogViewModel
    {
        private string _windowTitle;
        private string _projectName;
        private string _errorText;
        private DatabaseProject _projectToEdit;
        private readonly IProjectService _projectService;

        public MvxCommand CancelProjectCommand { get; }
        public MvxCommand EditProjectCommand { get; }

        public EditProjectDialogViewModel(IProjectService projectService)
        {
            _projectService = projectService;
            CancelProjectCommand = new MvxCommand(CancelProject);
            EditProjectCommand = new MvxCommand(EditProject, CanEditProject);
        }

        private void EditProject()
        {
            // This changes the caller's object directly, so the new name is visible to anyone
            // holding ProjectToEdit, whatever EditProject then does.
            ProjectToEdit.Name = ProjectName;
            _projectService.EditProject(ProjectToEdit);
            DialogResult = true;

            Window.Close(this);
        }

        private bool CanEditProject()
        {
            // The can-execute check also clears or sets ErrorText, so the message refreshes every
            // time the command is re-queried.
            ErrorText = string.Empty;

            // Trimming applies only to the check: " abc " counts 3 and fails, while "abcd " passes
            // and is saved untrimmed.
            if (ProjectName == null || ProjectName?.Trim().Length < 4)
            {
                ErrorText = "project name is minimal 4 characters long";
                return false;
            }

            return true;
        }

        private void CancelProject()
        {
            DialogResult = false;
            Window.Close(this);
        }

        public IDialogService Window { get; set; }
        public bool? DialogResult { get; private set; }

        public string WindowTitle
        {
            get => _windowTitle;
            set => SetProperty(ref _windowTitle, value);
        }

        public DatabaseProject ProjectToEdit
        {
            get => _projectToEdit;
            set
            {
                SetProperty(ref _projectToEdit, value);

                if (value != null)
                {
                    WindowTitle = "editing project (" + value.Name + ")";
                    // Setting ProjectName re-queries the edit command, which validates the loaded
                    // name at once.
                    ProjectName = value.Name;
                }
            }
        }

        public string ProjectName
        {
            get => _projectName;
            set
            {
                SetProperty(ref _projectName, value);
                EditProjectCommand.RaiseCanExecuteChanged();
            }
        }

        public string ErrorText
        {
            get => _errorText;
            set => SetProperty(ref _errorText, value);
        }
    }
}
