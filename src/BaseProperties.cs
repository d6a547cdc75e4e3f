/*
 * On each enable, when changeSortingOrder is set, copies the serialized sorting layer and order
 * onto the Renderer of the same GameObject. If there is no Renderer, it logs an error with the
 * object as context.
 */
using UnityEngine;

public class BaseProperties : MonoBehaviour
{
  #region Renderer Props

      [SerializeField]
      [Header("Renderer Props")]
      bool changeSortingOrder = false;

      [SerializeField]
      string sortingLayerName;

      [SerializeField]
      int sortingOrder = 0;

  #endregion

  void OnEnable()
  {
      if (changeSortingOrder)
      {
          Renderer currentRenderer = GetComponent<Renderer>();
          if (currentRenderer != null)
          {
              currentRenderer.sortingLayerName = sortingLayerName;
              currentRenderer.sortingOrder = sortingOrder;
          }
          else
          {
              Debug.LogError("Setting Propetiy on unavailable Component",this.gameObject);
          }
      }
  }
}
