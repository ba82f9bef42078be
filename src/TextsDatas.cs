/*
 * Holds the game's French question, choice and answer texts in three static dictionaries keyed by
 * sequence-style ids, filled once by InitializeTexts. Question keys look like S1/01. Choice keys
 * add the choice letter, as in S1/02/C. Answer keys drop that letter, as in S1/02, so a choice key
 * without its last segment finds its answer.
 */
using System.Collections.Generic;
using static SequenceManager;
using static Sequence;
using UnityEngine.Assertions;

/// <summary>
/// TextsDatas is a class that contains all the texts of the game and their ids.
/// </summary>
public class TextsDatas
{
    /// <summary>
    /// Maps a choice key such as S2/02/D to the text shown for that option; the final letter
    /// matches a CHOICE enum name.
    /// </summary>
    public static Dictionary<string, string> choicesDatas = new Dictionary<string, string>();
    /// <summary>
    /// Maps a question's choice step, such as S3/02, to its CHOICE list and explanation text; S0
    /// has choices but no entry here.
    /// </summary>
    public static Dictionary<string, AnswerDatas> answersDatas = new Dictionary<string, AnswerDatas>();
    /// <summary>
    /// Maps a question key such as S4/01 to its prompt; its count also serves as the initialized
    /// flag checked by InitializeTexts.
    /// </summary>
    public static Dictionary<string, string> questionsDatas = new Dictionary<string, string>();

    /// <summary>
    /// Fills all three dictionaries in order; calls after the first return at once, so it can be
    /// called from several places without repeating work.
    /// </summary>
    public static void InitializeTexts()
    {
        // Dictionary.Add throws on a key already present, so a second fill would fail; only
        // questionsDatas is checked, relying on the three being filled together below.
        if (questionsDatas.Count != 0) return;

        InitializeQuestionsTexts();
        InitializeChoicesTexts();
        InitializeAnswersTexts();
    }

    /// <summary>
    /// Adds one prompt for each scene from S0 to S4, each keyed with step 01.
    /// </summary>
    private static void InitializeQuestionsTexts()
    {
        questionsDatas.Add("S0/01", "Vous rentrez tard et il vous reste encore du travail, comment réagissez-vous?");
        questionsDatas.Add("S1/01", "Vous avez un examen demain et revenez tout juste de cours, que vous dites-vous? Comment réagissez-vous?");
        questionsDatas.Add("S2/01", "Une heure vient de se passer et vous comprenez qu'il vous reste de moins en moins de temps pour réviser. Comment réagissez-vous?");
        questionsDatas.Add("S3/01", "Vous avez commence à étudier et êtes devant votre ordinateur. Vous n'avez pas eu le temps de réviser avant. Que faites-vous? Que pensez-vous?");
        questionsDatas.Add("S4/01", "Vous venez de recevoir ce mail, comment réagissez-vous?");
    }

    /// <summary>
    /// Adds two options for S0 and five, A to E, for each of S1 to S4, all under step 02.
    /// </summary>
    private static void InitializeChoicesTexts()
    {
        // Key S0/02/A reads as scene S0, step 02, choice letter A, the same letter as CHOICE.A.
        choicesDatas.Add("S0/02/A", "Courir et monter le plus vite possible.");
        choicesDatas.Add("S0/02/B", "Prendre son temps et monter les escaliers.");

        choicesDatas.Add("S1/02/A", "Je me mets à travailler tout de suite et me dis que je dois absolument avoir une bonne note.");
        choicesDatas.Add("S1/02/B", "Je prends le temps de me faire à manger et réfléchis aux cas que j'ai vu en stage pour mettre en perspectives mes cours.");
        choicesDatas.Add("S1/02/C", "Je pense à mon futur métier pour me motiver et prendre du plaisir à travailler.");
        choicesDatas.Add("S1/02/D", "Je me dis intérieurement que les cours et les examens sont trop nombreux et que ça ne sert à rien.");
        choicesDatas.Add("S1/02/E", "J'angoisse, j'ai peur d'échouer.");
        
        choicesDatas.Add("S2/02/A", "Je me dis qu'il ne faut pas ressentir de stress et culpabilise de stresser.");
        choicesDatas.Add("S2/02/B", "J'essaye de ne pas penser au fait que je stresse et d'enfouir au fond de moi cette émotion négative.");
        choicesDatas.Add("S2/02/C", "J'appelle un/e ami/e pour lui parler de mon anxiété et discuter avec lui/elle de l'examen et de ce que je sais à ce sujet.");
        choicesDatas.Add("S2/02/D", "Je fais un peu de sport pour réduire ma tension physique.");
        choicesDatas.Add("S2/02/E", "J'allume la télévision pour éviter de penser à cette situation stressante et supprimer cette émotion.");

        choicesDatas.Add("S3/02/A", "Vous êtes en colère contre vous et vous vous répétez sans cesse que vous auriez dû réviser avant.");
        choicesDatas.Add("S3/02/B", "Vous imaginez un scénario catastrophe selon lequel vous allez redoubler et que vous ne serez jamais professionnel.");
        choicesDatas.Add("S3/02/C", "Vous relativisez en vous disant que ce n'est qu'un examen et que l'important est d'être dans une formation qui vous plaît.");
        choicesDatas.Add("S3/02/D", "Vous êtes en colère contre l'enseignant.");
        choicesDatas.Add("S3/02/E", "Vous renoncez et décidez d'arrêter vos révisions.");
        
        choicesDatas.Add("S4/02/A", "Vous envoyez un mail à l'enseignant pour lui expliquer qu'il ne peut pas envoyer un mail à cette heure-là et pour un délai aussi court.");
        choicesDatas.Add("S4/02/B", "Vous en prenez note et décidez de ne plus regarder vos mails et d'éteindre votre portable afin de ne pas vous deconcentrer dans vos revisions.");
        choicesDatas.Add("S4/02/C", "Vous décidez de ne pas vous rendre à l'examen pour faire comprendre à l'enseignant que vous n'êtes pas d'accord.");
        choicesDatas.Add("S4/02/D", "Vous décidez de discuter demain avec l'enseignant pour lui expliquer que cette situation est stressante pour vous et reprenez vos révisions.");
        choicesDatas.Add("S4/02/E", "Vous êtes trop stressé pour continuer à réviser mais vous décidez de ne rien faire.");
    }
    
    /// <summary>
    /// Each entry pairs a list of one or more CHOICE values with an explanation for that question's
    /// step 02; S1/02 lists B and C, while S3/02 lists only C.
    /// </summary>
    private static void InitializeAnswersTexts()
    {
        answersDatas.Add("S1/02", new AnswerDatas(new List<CHOICE> { CHOICE.B, CHOICE.C }, "Il est important de voir positivement les études, que ce ne soit pas un élément négatif signe de pression et d'anxiété mais positif dans un aspect de plaisir et d'espoir."));
        answersDatas.Add("S2/02", new AnswerDatas(new List<CHOICE> { CHOICE.C, CHOICE.D }, "La gestion du stress est importante avant un examen ou toute situation présentant un enjeu personnel. Il est important de ne pas culpabiliser des émotions négatives que nous ressentons et de ne pas essayer de les supprimer mais d'en prendre conscience et de les réguler que ce soit par une expression verbale ou corporelle."));
        answersDatas.Add("S3/02", new AnswerDatas(new List<CHOICE> { CHOICE.C}, "Les émotions doivent être acceptées sans les supprimer, ni s'en culpabiliser mais en réevaluant la situation."));
        answersDatas.Add("S4/02", new AnswerDatas(new List<CHOICE> { CHOICE.B, CHOICE.D}, "L'étudiant doit pouvoir relativiser et se mettre à la place de l'enseignant, sans réagir de manière impulsive mais en communiquant ses difficultés et ressenti si necessaire."));
    }
}
