using UnityEngine;
using DG.Tweening;

public class SetActiveTest : MonoBehaviour
{
  public bool toActive = false;
  public GameObject target;
  // Start is called before the first frame update
  void Start()
  {
    
  }

  // Update is called once per frame
  void Update()
  {
    
  }

  public void OnClick()
  {
    target.SetActive(toActive);
  }
}
