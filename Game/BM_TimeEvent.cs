/// <summary>
/// A scheduled time paired with a grid cell: its row, column and page.
/// </summary>
public class BM_TimeEvent
{
	public double time;
	public int p;
	public int i;
	public int j;
	public BM_TimeEvent (double t, int row, int col, int page)
	{
		time = t;
		i = row;
		j = col;
		p = page;
	}
}
