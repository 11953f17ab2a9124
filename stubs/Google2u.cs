// Stand-in for the Google2u plug-in's runtime interfaces (Google2u.IGoogle2uDB/IGoogle2uRow),
// which the generated data tables in src/Google2u implement.
namespace Google2u
{
	public interface IGoogle2uDB
	{
		IGoogle2uRow GetGenRow(string rowString);
	}

	public interface IGoogle2uRow
	{
		int Length { get; }
		string this[int i] { get; }
		string GetStringDataByIndex(int index);
		string GetStringData(string colID);
	}
}
