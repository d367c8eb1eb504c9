/*
 * Maps each list item to one of three cell templates and, as cells are bound, records the created
 * controls in a name-to-element dictionary and row keys in a key set, both passed in by the owner.
 * The constructor builds the three templates once. OnSelectTemplate picks a template by the item's
 * runtime type and records keys for read-only and input items. Each template factory builds a
 * fresh cell whose BindingContextChanged handler copies the bound item's names, texts and comment
 * settings onto its controls and then registers those controls by name. Both collections are held
 * weakly, so once they are collected cells still bind but register nothing.
 */
using Interfaces;
using System;
using System.Collections.Generic;
using JalreRio;
using Xamarin.Forms;

namespace PriveVel.Controls
{
    /// <summary>
    /// Chooses and builds cells for category, read-only and input rows. Any other item type throws.
    /// </summary>
    internal class WkSystemTabTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Passed to the constructor of every control the templates create.
        /// </summary>
        private readonly WkGrafikHandler _handler;
        /// <summary>
        /// Weak references let the cells record elements without keeping the owning list's
        /// collections alive; if collected, registration is silently skipped.
        /// </summary>
        private readonly WeakReference<Dictionary<string, IWkGrafikElement>> _elements;
        private readonly WeakReference<HashSet<string>> _sectionsKeys;

        private readonly DataTemplate CategoryTemplate;
        private readonly DataTemplate ReadonlyTemplate;
        private readonly DataTemplate InputTemplate;
        
        /// <summary>
        /// elements and sectionsKeys are the caller's own instances, not copies, so the caller sees
        /// every entry the cells and the selection step add.
        /// </summary>
        public WkSystemTabTemplateSelector(WkGrafikHandler elementHandler, Dictionary<string, IWkGrafikElement> elements, HashSet<string> sectionsKeys)
        {
            _handler = elementHandler;
            _elements = new WeakReference<Dictionary<string, IWkGrafikElement>>(elements);
            _sectionsKeys = new WeakReference<HashSet<string>>(sectionsKeys);
            // Each template is created once and reused for every row of its kind.
            CategoryTemplate = GetCategoryTemplate();
            ReadonlyTemplate = GetReadonlyTemplate();
            InputTemplate = GetInputTemplate();
        }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // The match is on the item's runtime type, so a subclass of one of the three item
            // types also gets that template.
            switch (item)
            {
                // Category items add nothing to the key set; a category name reaches only the
                // element dictionary, and only once its cell is bound.
                case WkSystemTabCategoryItem category:
                    return CategoryTemplate;

                case WkSystemTabReadonlyItem readonlyItem:
                    // Keys are recorded at selection time, before the cell is bound; the set
                    // ignores duplicates.
                    if (_sectionsKeys.TryGetTarget(out var readonlyHashSet))
                    {
                        readonlyHashSet.Add(readonlyItem.LabelName);
                    }

                    return ReadonlyTemplate;

                case WkSystemTabInputItem inputItem:
                    // Input rows are keyed by InputFieldName and read-only rows by LabelName, so a
                    // key set shared by both kinds mixes the two.
                    if (_sectionsKeys.TryGetTarget(out var inputHashSet))
                    {
                        inputHashSet.Add(inputItem.InputFieldName);
                    }
                    
                    return InputTemplate;

                default:
                    // item is dereferenced here, so a null item throws a NullReferenceException
                    // rather than this exception.
                    throw new WkException("DataTemplate didn't implemented for type: " + item.GetType().Name);
            }
        }

        /// <summary>
        /// Each factory call builds one styled WkCategory: margin 16 above and 8 below, corner
        /// radius 8, padding 12 by 2, text size 10, light text on the active colour key.
        /// </summary>
        private DataTemplate GetCategoryTemplate()
        {
            return new DataTemplate(() =>
            {
                var createSize = WkElementProperties.CreateSize(1);
                createSize.SetTextColorKey(XFormsWkResources.Instance.TextLightColorKey);
                createSize.SetBgColorKey(XFormsWkResources.Instance.ActiveColorKey);
                createSize.Margin = new Offset(0, 16, 0, 8);
                createSize.CornerRadius = 8;
                createSize.XFormsPadding = new Offset(12, 2);
                createSize.SetTextSize(10);

                // Starts with an empty name and id 0; the real name and text come only from the
                // bound item.
                var category = new WkCategory(_handler, string.Empty, 0, null, null, createSize);
                // Create runs once per cell, before the category becomes the cell's view.
                category.Create();
                var viewCell = new ViewCell() { View = category };
                viewCell.BindingContextChanged += (s, e) =>
                {
                    // Any other context, including null when a cell is cleared, returns early and
                    // leaves the last row's name and text in place.
                    if (viewCell.BindingContext is not WkSystemTabCategoryItem bindingContext)
                    {
                        return;
                    }

                    category.Name = bindingContext.Name;
                    category.Text = bindingContext.Text;

                    // Registration happens only at bind time, so GetElement returns null for a
                    // category whose row has not been shown yet.
                    if (_elements.TryGetTarget(out var dictionary))
                    {
                        // TryAdd keeps the first element stored under a name; a recycled cell
                        // bound to another row does not replace an existing entry.
                        dictionary.TryAdd(bindingContext.Name, category);
                    }
                };

                return viewCell;
            });
        }

        private DataTemplate GetReadonlyTemplate()
        {
            return new DataTemplate(() =>
            {
                // The title takes the stretching first column and the comment icon the auto-sized
                // second one; the second row holds the value.
                Grid grid = new()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                var title = new WkLabel(_handler, string.Empty, 0, null, null, WkElementProperties.CreateSize(1));
                Grid.SetRow(title, 0);
                Grid.SetColumn(title, 0);

                // A 28 by 28 icon right-aligned in its column, hidden until a bound item has
                // HasComment set.
                var image = new WkSvgDrawable(_handler, string.Empty, 0, null, null, null)
                {
                    WidthRequest = 28,
                    HeightRequest = 28,
                    HorizontalOptions = LayoutOptions.End,
                    IsVisible = false
                };
                Grid.SetRow(image, 0);
                Grid.SetColumn(image, 1);
                // One recognizer per cell, attached here once, so a rebind only has to replace its
                // command.
                var commentTap = new TapGestureRecognizer();
                image.GestureRecognizers.Add(commentTap);

                var lbl = new WkLabel(
                    _handler,
                    string.Empty,
                    0,
                    null,
                    null,
                    WkElementProperties.CreateSize(1));
                Grid.SetRow(lbl, 1);
                Grid.SetColumn(lbl, 0);
                // Spanning both columns lets the value use the width the icon takes in the row
                // above.
                Grid.SetColumnSpan(lbl, 2);

                grid.Children.Add(title);
                grid.Children.Add(image);
                grid.Children.Add(lbl);

                var viewCell = new ViewCell() { View = grid };
                // Runs on every rebind of a recycled cell, so each call must fully overwrite the
                // row's state.
                viewCell.BindingContextChanged += (s, e) =>
                {
                    // A context of any other type returns early, leaving every control in the cell
                    // unchanged.
                    if (viewCell.BindingContext is not WkSystemTabReadonlyItem item)
                    {
                        return;
                    }

                    title.Name = item.TitleName;
                    title.Text = item.TitleText;
                    lbl.Name = item.LabelName;
                    lbl.Text = item.LabelText;
                    image.Name = item.CommentName;
                    // ImageKey names a resource, so the icon follows resource changes.
                    image.SetDynamicResource(FFImageLoading.Forms.CachedImage.SourceProperty, item.ImageKey);
                    // Set on every bind, so a recycled cell hides an icon that its previous row
                    // showed.
                    image.IsVisible = item.HasComment;
                    // The cell keeps one recognizer whose command is replaced on every bind;
                    // the lambda captures this bind's item.
                    commentTap.Command = new Command(() => item.CommentEventHandler?.GetOnClick()?.Invoke(image, EventArgs.Empty));

                    // Names are registered once; later rows bound into the same cell do not
                    // replace earlier entries.
                    if (_elements.TryGetTarget(out var dictionary))
                    {
                        // If two rows share a name, the dictionary keeps the control of whichever
                        // row was bound first.
                        dictionary.TryAdd(item.TitleName, title);
                        dictionary.TryAdd(item.CommentName, image);
                        dictionary.TryAdd(item.LabelName, lbl);
                    }
                };

                return viewCell;
            });
        }

        /// <summary>
        /// Same grid and comment icon as the read-only template, with a WkInputField in place of
        /// the value label.
        /// </summary>
        private DataTemplate GetInputTemplate()
        {
            return new DataTemplate(() =>
            {
                Grid grid = new()
                {
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Auto },
                    },
                    RowDefinitions =
                    {
                        new RowDefinition { Height = GridLength.Auto },
                        new RowDefinition { Height = GridLength.Auto }
                    }
                };

                var title = new WkLabel(_handler, string.Empty, 0, null, null, WkElementProperties.CreateSize(1));
                Grid.SetRow(title, 0);
                Grid.SetColumn(title, 0);

                var image = new WkSvgDrawable(_handler, string.Empty, 0, null, null, null)
                {
                    WidthRequest = 28,
                    HeightRequest = 28,
                    HorizontalOptions = LayoutOptions.End,
                    IsVisible = false
                };
                Grid.SetRow(image, 0);
                Grid.SetColumn(image, 1);
                var commentTap = new TapGestureRecognizer();
                image.GestureRecognizers.Add(commentTap);

                // Unlike the labels, the input field must be created before use; this runs once
                // per cell, not per bind.
                var inputField = new WkInputField(_handler, string.Empty, 0, null, null, WkElementProperties.CreateSize(1));
                inputField.Create();
                Grid.SetRow(inputField, 1);
                Grid.SetColumn(inputField, 0);
                Grid.SetColumnSpan(inputField, 2);

                grid.Children.Add(title);
                grid.Children.Add(image);
                grid.Children.Add(inputField);

                var viewCell = new ViewCell() { View = grid };

                viewCell.BindingContextChanged += (s, e) =>
                {
                    if (viewCell.BindingContext is not WkSystemTabInputItem item)
                    {
                        return;
                    }

                    title.Name = item.TitleName;
                    title.Text = item.TitleText;
                    inputField.Name = item.InputFieldName;
                    inputField.Text = item.InputFieldText;
                    // Set on every bind so a recycled cell takes the new row's input type instead
                    // of the old one.
                    inputField.Inputtype = item.InputType;

                    // InputFieldEventHandler itself must not be null, unlike CommentEventHandler,
                    // which is null-checked.
                    var evh = item.InputFieldEventHandler.GetOnClick();
                    
                    // A null click handler leaves the input field as it was.
                    if (evh is not null)
                    {
                        // AddClick is called again on each rebind with the current row's handler.
                        inputField.AddClick(evh);
                    }

                    // Icon name, source, visibility and tap command follow the same rules as in
                    // the read-only template.
                    image.Name = item.CommentName;
                    image.SetDynamicResource(FFImageLoading.Forms.CachedImage.SourceProperty, item.ImageKey);
                    image.IsVisible = item.HasComment;
                    commentTap.Command = new Command(() => item.CommentEventHandler?.GetOnClick()?.Invoke(image, EventArgs.Empty));

                    if (_elements.TryGetTarget(out var dictionary))
                    {
                        dictionary.TryAdd(item.TitleName, title);
                        dictionary.TryAdd(item.CommentName, image);
                        // The input field is registered under InputFieldName, the same string
                        // OnSelectTemplate put in the key set for this row.
                        dictionary.TryAdd(item.InputFieldName, inputField);
                    }
                };

                // The factory returns a new cell on each call; the templates built in the
                // constructor only hold these factories.
                return viewCell;
            });
        }
    }
}
