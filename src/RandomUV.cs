using UnityEngine;

public class RandomUV : MonoBehaviour
{
  public Material material;
  public float span = 1.5f;
  public float zoom = 0.2f;
  public float xrate = 1;
  public float yrate = 1;
  
  // Start is called before the first frame update
  void Start()
  {
    SetUV();
  }

  // Update is called once per frame
  void Update()
  {
    
  }

  private void SetUV()
  {
    Vector2 uv;
    uv.x = Random.Range(0, zoom) * xrate;
    uv.y = Random.Range(0, zoom) * yrate;
    material.SetTextureOffset("_MainTex", uv);
    material.SetTextureScale("_MainTex", new Vector2(1 - zoom, 1- zoom));
    Invoke("SetUV", span);
  }
}
