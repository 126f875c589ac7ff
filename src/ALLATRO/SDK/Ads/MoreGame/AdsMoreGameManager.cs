/*
 * Ad list manager that loads a clamped number of ads, spins the loading indicator, and fades the
 * scroll bar out after ShowScrollBar. ShowScrollBar resets the timer to one second. Update counts
 * it down and fades the bar during the last half second.
 */
using ALLATRO.SDK.Ads;
using UnityEngine;
using UnityEngine.UI;

namespace ALLATRO.SDK.Ads.MoreGame
{
    public class AdsMoreGameManager : AdsManager
    {        
        public Image scrollBarImg;
        public Image handleImg;

        public Color32 hideColor = Color.white;
        float timeShow = 0;

        public int numOfAdsMax = 15;
        public int numOfAdsMin = 2;
        Vector3 clockwise = new Vector3(0, 0, 6);

        void FixedUpdate()
        {
            // Rotates 6 degrees per fixed step, so the speed follows the physics timestep, not the
            // frame rate.
            loadingIndicator.rectTransform.Rotate(clockwise);
        }

        new void Update()
        {
            // Update hides the base method, so the base per-frame logic only runs because of this
            // explicit call.
            base.Update();
            if (hideColor.a > 0 && timeShow < 0.5)
            {
                // Alpha is timeShow × 2 × 255. For example, timeShow 0.25 gives alpha 127. The bar
                // reaches 0 when the timer runs out, and after that the a > 0 test stops further
                // updates.
                hideColor.a = (byte)Mathf.Clamp(Color.white.a * timeShow * 2 * 255, 0, 255);
                scrollBarImg.color = hideColor;
                handleImg.color = hideColor;
            }

            if (timeShow > 0)
            {
                timeShow -= Time.deltaTime;
            }
        }

        public override void LoadAds()
        {
            if (isAdsLoading)
                return;
            // Keeps the request size within [numOfAdsMin, numOfAdsMax], which is 2 to 15 by
            // default.
            if (numOfAds > numOfAdsMax)
                numOfAds = numOfAdsMax;
            else if (numOfAds < numOfAdsMin)
                numOfAds = numOfAdsMin;
            GetAd(numOfAds);                   
        }

        

        public void ShowScrollBar()
        {
            hideColor = Color.white;
            scrollBarImg.color = hideColor;
            handleImg.color = hideColor;
            timeShow = 1;
        }
    }
}
