using UnityEngine;

public class PaidItemManager : UniqueObject<PaidItemManager>
{
  protected override void OnAwake()
  {

  }

  // Use this for initialization
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }

  public void UsePaidItem(int backDayValue)
  {
    DayManager.instance.SetDay(DayManager.instance.GetDay() - backDayValue);
  }
}
