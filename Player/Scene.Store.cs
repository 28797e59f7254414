using UnityEngine;

namespace Player
{
    public static partial class Scene
    {
        /// <summary>The store: twelve products (each with its example sound) on the product slider.</summary>
        static partial void BuildStore()
        {
            var store = Single<Store>();
            Transform t = store.transform;
            Transform shelf = Node("Products", t).transform;
            store.product = new GameObject[12];
            for (int i = 0; i < store.product.Length; i++)
            {
                store.product[i] = Node("Product " + i, shelf);
                var example = store.product[i].AddComponent<AudioSource>();
                example.playOnAwake = false;
                example.clip = AudioClip.Create("Example " + i, 4410, 1, 44100, false);
            }
            store.productSli = Slider("Product Slider", t, 0, store.product.Length - 1, 0, true);
            Wire(store.productSli, store, "ProductSlider");
            Transform panels = Node("Option Panels", t).transform;
            store.optionPanels = new Transform[3];
            for (int i = 0; i < store.optionPanels.Length; i++) store.optionPanels[i] = Node("Option Panel " + i, panels).transform;
        }
    }
}
