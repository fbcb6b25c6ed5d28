/*
 * Plain data classes with public fields and no logic, so callers set and read every value.
 */
using JsonFx.Json;

public class CollectionItemData
{
  public string name;
  public int count;
  /// <summary>
  /// No code here ties count to max_count.
  /// </summary>
  public int max_count;
}

public class GameStatistics
{
  public int biology_score;
  public int chemistry_score;
  public int geography_score;
  public int physics_score;
  public int social_score;
  public int invention_score;
  public int system_thinking_score;
  public int information_score;
  public int operational_work_score;
}
