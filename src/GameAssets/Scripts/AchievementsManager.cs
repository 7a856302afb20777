using System.IO;
using UnityShared.AchievementsSystem;
using UnityShared.IO;

// The game's achievements manager: the achievement set of MyGameAchievementsManager, with the local
// collection kept in the achievements folder (the signed-in user's collection goes to a folder of its own).
public class AchievementsManager : MyGameAchievementsManager
{
	protected override AchievementCollection GetAchievementsCollectionFromSaveFile()
	{
		bool bLoaded;
		return MyGameFileSystem.Get().DeserialiseFromBinFile<AchievementCollection>(LocalSaveFile(), out bLoaded);
	}

	protected override void SetAchievementCollectionInSaveFileAndSave(AchievementCollection i_localAchievementsCol)
	{
		Directory.CreateDirectory(MyGameFileSystem.Get().GetFullPath_AchievementsDir());
		MyGameFileSystem.Get().SerialiseToBinFile(LocalSaveFile(), i_localAchievementsCol);
	}

	private static string LocalSaveFile()
	{
		return MyGameFileSystem.Get().GetFullPath_AchievementsDir() + "/" + ACHIEVEMENTS_COLLECTION_DATA_LOCAL_FILE_RELATIVE_PATH;
	}
}
