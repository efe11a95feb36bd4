// Stand-in for the Windows Task Scheduler (NuGet package TaskScheduler), which does not exist here.
// A task is its Task Scheduler XML, kept as <name>.xml in the folder Tasks under the machine's
// common application data folder, which stands for the scheduler's store.
using System;
using System.IO;
using System.Xml;

namespace Microsoft.Win32.TaskScheduler
{
    /// <summary>
    /// The scheduler's store is a folder of XML files named after each task; unlike the library's
    /// TaskService, FindTask here ignores searchAllFolders and only checks that the file exists,
    /// and the Task it returns carries no members, where the library's Task holds the registered
    /// task.
    /// </summary>
    public class TaskService : IDisposable
    {
        internal static readonly string Store = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Tasks");

        public TaskFolder RootFolder { get; } = new TaskFolder();

        public TaskDefinition NewTask()
        {
            return new TaskDefinition();
        }

        public Task FindTask(string name, bool searchAllFolders)
        {
            return File.Exists(TaskFolder.PathOf(name)) ? new Task() : null;
        }

        public void Dispose() { }
    }

    public class TaskFolder
    {
        internal static string PathOf(string name)
        {
            return Path.Combine(TaskService.Store, name + ".xml");
        }

        public Task RegisterTaskDefinition(string path, TaskDefinition definition)
        {
            Directory.CreateDirectory(TaskService.Store);
            definition.Document.Save(PathOf(path));
            return new Task();
        }

        public void DeleteTask(string name)
        {
            File.Delete(PathOf(name));
        }
    }

    public class Task { }

    public class TaskDefinition : IDisposable
    {
        internal readonly XmlDocument Document = new XmlDocument();

        public TaskDefinition()
        {
            Actions = new ActionCollection(Document);
        }

        public string XmlText
        {
            get { return Document.OuterXml; }
            set { Document.LoadXml(value); }
        }

        public ActionCollection Actions { get; }

        public void Dispose() { }
    }

    public class ActionCollection
    {
        private const string TaskNamespace = "http://schemas.microsoft.com/windows/2004/02/mit/task";
        private readonly XmlDocument document;

        internal ActionCollection(XmlDocument document)
        {
            this.document = document;
        }

        private XmlElement ActionsElement
        {
            get { return (XmlElement)document.DocumentElement.GetElementsByTagName("Actions", TaskNamespace)[0]; }
        }

        public void RemoveAt(int index)
        {
            XmlElement actions = ActionsElement;
            actions.RemoveChild(actions.SelectNodes("*")[index]);
        }

        public void Add(ExecAction action)
        {
            XmlElement exec = document.CreateElement("Exec", TaskNamespace);
            Append(exec, "Command", action.Path);
            Append(exec, "Arguments", action.Arguments);
            Append(exec, "WorkingDirectory", action.WorkingDirectory);
            ActionsElement.AppendChild(exec);
        }

        private void Append(XmlElement parent, string name, string value)
        {
            if (!string.IsNullOrEmpty(value))
                parent.AppendChild(document.CreateElement(name, TaskNamespace)).InnerText = value;
        }
    }

    public class ExecAction
    {
        public ExecAction(string path, string arguments, string workingDirectory)
        {
            Path = path;
            Arguments = arguments;
            WorkingDirectory = workingDirectory;
        }

        public string Path { get; }
        public string Arguments { get; }
        public string WorkingDirectory { get; }
    }
}
