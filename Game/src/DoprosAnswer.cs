/*
 * Plain data for a branching interrogation dialogue. Each DoprosNode asset holds a line of text, a
 * flag marking it as interviewer-only speech, and a list of DoprosAnswer entries. Each answer
 * carries the button text, a score value, an optional reaction line and a reference to the next
 * node, so nodes link into a graph through their answers.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DoprosAnswer
{
    [Tooltip("Текст, который будет отображаться на кнопке ответа игрока")]
    [TextArea(2, 4)]
    public string answerText;
    
    [Tooltip("Количество очков, добавляемых к общей сумме при выборе этого ответа")]
    public int scoreReward;
    
    [Tooltip("Если допрашивающий должен что-то ответить конкретно ТЕБЕ на этот выбор перед следующим вопросом. Оставь пустым, если реакция не нужна.")]
    [TextArea(2, 4)]
    public string interviewerReaction;
    
    [Tooltip("Ссылка на следующий узел (вопрос или реплику), куда перейдёт сцена после этого выбора")]
    public DoprosNode nextNode;
}

/// <summary>
/// The CreateAssetMenu attribute lets designers create nodes as standalone assets from the editor's
/// Create menu.
/// </summary>
[CreateAssetMenu(fileName = "NewDoprosNode", menuName = "Dialogue/Dopros Node")]
public class DoprosNode : ScriptableObject
{
    [Header("Настройки типа узла")]
    [Tooltip("Если включено, этот узел будет считаться монологом допрашивающего (игрок просто увидит текст и кнопку 'Далее')")]
    public bool isInterviewerReactionOnly = false;
    
    [Header("Текст")]
    [Tooltip("Текст вопроса игроку или реплики допрашивающего")]
    [TextArea(3, 6)]
    public string text;
    
    [Header("Варианты ответов")]
    [Tooltip("Список ответов для игрока. Рекомендуется держать ровно 3 варианта, если это обычный вопрос.")]
    public List<DoprosAnswer> answers = new List<DoprosAnswer>();
}
