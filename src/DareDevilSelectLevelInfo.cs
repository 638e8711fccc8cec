/*
 * Before the base slot setup runs, shows bailOutIcon only when save data has an entry "Level" plus
 * the level number and that world's special levels list this level as BAIL_OUT; otherwise the icon
 * stays hidden.
 */
using UnityEngine;

public class DareDevilSelectLevelInfo : SelectLevelInfo {

    public GameObject bailOutIcon;

    public override void SetConfiguration(int _myLevelNumeber, int _world, SelectLevel _selectLevel) {

        if(bailOutIcon != null) {

            bailOutIcon.SetActive(false);

        }

        if (Blackboard.Instance.saveData.levelsData.ContainsKey("Level" + _myLevelNumeber)) {

            // _world is 1-based: world 1 reads levelsDefinition[0].
            foreach (Blackboard.DareDevilLevelsDefinition.SpecialLevels specialLevel in Blackboard.Instance.levelsDefinition[_world - 1].specialLevels) {

                if (specialLevel.levelNumber == _myLevelNumeber && specialLevel.type == Blackboard.DareDevilLevelsDefinition.SpecialLevel.BAIL_OUT) {

                    if (bailOutIcon != null) {

                        bailOutIcon.SetActive(true);

                    }
                    break;
                }
            }
        }
        else {

            if (bailOutIcon != null) {

                bailOutIcon.SetActive(false);
            }
        }

        base.SetConfiguration(_myLevelNumeber, _world, _selectLevel);

    }

}
