/*
 * ToString passes both strings, in order, together with a value fetched from DriveTree, to
 * IconService.CheckFile.
 */
namespace merged {
    sealed public class ConfigType {
        public string keywordsID;
        public string idMap;
        public ConfigType(string first, string second) {
            keywordsID=first;
            idMap=second;
        }
        public override string ToString() {
            return IconService.CheckFile(DriveTree.CloseDisk(60843), new string[]{keywordsID,idMap});
        }
    }
}
