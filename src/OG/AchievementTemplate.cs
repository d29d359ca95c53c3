/*
 * Holds one achievement row's UI references, which AchievementManager2 fills from an Achievement2:
 * the icon, small or large texts, the progress text and slider, and the images whose saturation is
 * raised once the achievement is achieved.
 */
using UnityEngine;
using UnityEngine.UI;

namespace OG
{
   public class AchievementTemplate : MonoBehaviour 
   {
   		public Achievement2 Achievement;    
   		public RectTransform BaseRectTransform;
   		public Image Icon;
   		public Text TextNameSmall, TextInfoSmall;
   		public Text TextNameLarge, TextInfoLarge;
   		public RectTransform RectInfoSmall, RectInfoLarge;
   		public Text TextProgress;
   		public Slider SliderProgress;
   		
   		public Image[] GrayscaleRenderers;

   		void Start()
   		{
   		}
   }
}
