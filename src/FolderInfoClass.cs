/*
 * Pairs a folder name with a Parent string; neither is checked or parsed.
 */
namespace WelneLix
{
    public class FolderInfoClass
    {
        public FolderInfoClass()
        {
            
        }

        public string FolderName { get; set; }
        public string Parent { get; set; }
    }
}
