/*
 * Keeps reusable instances of one prefab. Awake builds poolSize inactive copies under a container.
 * GetNewGameObject hands out an inactive copy, made active and unparented, and creates a new copy
 * when none is free. HideGameObject deactivates an object and puts it back under the container.
 * Free simply means inactive, so no separate bookkeeping is kept.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dordevel.Utility
{
    public class ObjectPool : MonoBehaviour
    {

        [SerializeField] private GameObject prefabGameObject;
        [Header("General settings")]
        [SerializeField, Tooltip("Первоначальный размер пула, создаваемого до запуска сцены")]
        private int poolSize = 10;
        [SerializeField] private Transform containerTransform;

        [Header("List")]

        [SerializeField]
        private List<GameObject> poolList;


        #region UnityMethods

        private void Awake()
        {
            if (containerTransform == null)
            {
                // The container defaults to this object.
                containerTransform = transform;
            }

            Init();
        }

        #endregion

        #region СreateAndGet


        protected virtual void Init()
        {
            // A poolSize of 0 gives an empty list; the first request then instantiates a copy.
            poolList = CreatePool(prefabGameObject, poolSize);
        }

        protected List<GameObject> CreatePool(GameObject prefab, int count)
        {
            var pool = new List<GameObject>();
            for (int i = 0; i < count; i++)
            {
                var gameObject = Instantiate(prefab);
                gameObject.SetActive(false);
                gameObject.transform.SetParent(containerTransform);
                pool.Add(gameObject);
            }
            return pool;
        }

        private GameObject GetActiveGameObject(List<GameObject> fromList, GameObject prefab)
        {
            //get free GameObject
            var gameObject = fromList.FirstOrDefault(x => !x.activeSelf);
            // When every copy is in use, the pool grows by one. It never shrinks.
            if (gameObject == null)
            {
                gameObject = Instantiate(prefab);
                fromList.Add(gameObject);
            }
            gameObject.SetActive(true);
            // The object is moved to the scene root. The caller reparents it, as the level scroll
            // view does.
            gameObject.transform.SetParent(null);
            return gameObject;
        }

        public void HideGameObject(GameObject goToHide)
        {
            // Hiding is what returns an object: it counts as free again only because it is
            // inactive.
            goToHide.SetActive(false);
            goToHide.transform.SetParent(containerTransform);
        }

        public GameObject GetNewGameObject()
        {
            return GetActiveGameObject(poolList, prefabGameObject);
        }

        #endregion

    }

}
