// Float keys of SaveData (none used yet).
public enum ESaveDataKeyFloat
{
}
