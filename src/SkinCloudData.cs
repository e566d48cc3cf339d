// One row of a shop's balance sheet.
public class SkinCloudData
{
    public string name;
    public int bonusStats;
    public int maxStats;
    public int price;
}
