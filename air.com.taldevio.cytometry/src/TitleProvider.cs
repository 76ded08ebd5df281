/*
 * Returns the title for the item at a given position.
 */
namespace air.com.taldevio.cytometry
{
	public interface TitleProvider 
	{
		string GetTitle(int position);
	}
}
