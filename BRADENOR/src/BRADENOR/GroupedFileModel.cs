/*
 * An observable list of file rows that carries a long and a short group name.
 */
using System.Collections.ObjectModel;

namespace BRADENOR
{
    public class GroupedFileModel : ObservableCollection<FileModel>
    {
        public string LongName { get; set; }
        public string ShortName { get; set; }
    }
}
