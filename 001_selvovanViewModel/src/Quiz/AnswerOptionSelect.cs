/*
 * Holds one selectable answer option: its identifier, display text and selection state.
 */
using System;

namespace selvovan.ViewModel.Quiz;

public partial class AnswerOptionSelect(string text, Guid id, bool selected)
{
    public Guid Id { get; set; } = id;
    public bool Selected { get; set; } = selected;
    public string Text { get; set; } = text;
}
