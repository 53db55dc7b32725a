/*
 * On Start, sets the Lean Localization language to the device language's enum name, or to the
 * serialized testLanguage in the editor. For example, SystemLanguage.German becomes "German".
 */
using UnityEngine;

namespace Lean{

    public class SystemLanguageReader : MonoBehaviour {

        [SerializeField]
        private SystemLanguage testLanguage = SystemLanguage.English;

        public SystemLanguage CurrentLanguage{
            get{
                if(Application.isEditor){
                    return testLanguage;   
                }
                return  Application.systemLanguage;             
            }
        }

	    // Use this for initialization
	    private void Start () {
		    LeanLocalization.GetInstance().SetLanguage(CurrentLanguage.ToString());
	    }
	}
}
