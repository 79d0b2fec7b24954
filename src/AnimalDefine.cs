/*
 * Shared enumerations for the animal code: kinds, action modes, motion indices, spell types and
 * walk types. eAnimal_Max and eAnimal_Random share the value 20, one past the last kind;
 * AnimalBehaviour sizes its per-kind run lists with it. eAct_None marks that no mode request is
 * pending, and eType_Num sizes the walk ratio table rows. eSpellType lists the animals in a
 * different order from eKind, so their values do not match.
 */
using UnityEngine;

public class AnimalDefine
{
    // 動物タイプ
    public enum eKind
    {
        eAnimal_Camel   = 0,
        eAnimal_Eagle   = 1,
        eAnimal_Elephant= 2,
        eAnimal_Giraffe = 3,
        eAnimal_Gorilla = 4,
        eAnimal_Hippo   = 5,
        eAnimal_Kangaroo= 6,
        eAnimal_Lion    = 7,
        eAnimal_Owl     = 8,
        eAnimal_Panda   = 9,
        eAnimal_Parrot  =10,
        eAnimal_Penguin =11,
        eAnimal_PolarBear =12,
        eAnimal_Rhino   =13,
        eAnimal_Tiger   =14,
        eAnimal_Tortoise    =15,
        eAnimal_Whale   =16,
        eAnimal_Wolf    =17,
        eAnimal_WTiger  =18,
        eAnimal_Zebra   =19,
        eAnimal_Max     =20,
        eAnimal_Random  =20,
    }

    // 行動モードタイプ
    public enum eActMode
    {
        eAct_Wait = 0,
        eAct_Walk,
        eAct_Run,
        eAct_Special,
        eAct_Wonder,
		eAct_Follow,
        eAct_None,
    }

    // モーションタイプ
    public enum eMtnIdx
    {
        Wait = 0,
        Walk,
        Run,
        SP1,
        SP2,
        SP3,
		SP4,
		SP5,
        None
    }
    // 呪文タイプ
    public enum eSpellType
    {
        eCamel = 0,
        eEagle,
        eElephant,
        eGiraffe,
        eGorilla,
        eHippo,
        eKangaroo,
        eLion,
        ePanda,
        ePenguin,
        ePolarbear,
        eRhino,
        eTiger,
        eTortoise,
        eWhale,
        eWolf,
        eZebra,
        eOwl,
        eParrot,
        eWTiger,
    }

	public enum eWalkType
	{
		eType_Animal = 0,
		eType_Bird,
		eType_Allways,
		eType_Num
	}
}
