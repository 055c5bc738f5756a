/*
 * App identifiers, with STORY and HOME set apart at 100 and 101, and an IBase-derived application
 * contract that adds two read-write wait flags.
 */
namespace M_Defines
{
	[System.Serializable]
	public enum M_APPLIST
	{
		NONE,
		TALK,
		INSTA,
		ALRAM,
		DIARY,
		LOVEMETER,
		GALLERY,
		TEL,
		SHOP,
		TODOLIST,
		STORY = 100,
		HOME,
	}

	public enum M_APPVALUE
	{
		MAX = 0,
	}
	public interface IApplication : IBase
	{
		bool isWaitTime { get; set; }
		bool isWaitAnimation { get; set; }

	}
}
