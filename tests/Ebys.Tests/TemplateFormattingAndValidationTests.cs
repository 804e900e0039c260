/*
 * Each test resolves one template service from a fresh host scope and checks fixed inputs against
 * expected outputs: the condition evaluator, the layout parser, the value formatter, the starter
 * catalog together with validation, and the issue codes that validation reports.
 */
using Ebys.Application.DTOs;
using Ebys.Application.Services;
using Ebys.Domain.Enums;

namespace Ebys.Tests;

/// <summary>The template services a form render and the template designer rest on: conditions, layouts, value formats, starters and validation.</summary>
public class TemplateFormattingAndValidationTests
{
    [Fact]
    public void Conditions_combine_rules_with_turkish_case_and_numbers_and_fail_closed_on_bad_json()
    {
        using var host = new TestHost();
        using var scope = host.Scope();
        var evaluator = scope.Get<ITemplateConditionEvaluator>();
        // An "or" of an amount rule and a nested group with no combinator; the second and third
        // cases show that the nested group needs both of its rules.
        const string rule = """
            {"combinator":"or","rules":[{"field":"tutar","operator":"greaterthan","value":"10.000"},
              {"rules":[{"field":"il","operator":"equals","value":"İSTANBUL"},{"field":"aciklama","operator":"isnotempty"}]}]}
            """;

        // "12.500,00" is read as a Turkish number, 12500, which is above 10000.
        Assert.True(evaluator.Evaluate(rule, new Dictionary<string, string> { ["tutar"] = "12.500,00" }));
        // The amount fails, but "istanbul" equals "İSTANBUL" under Turkish casing and the
        // description is set, so the nested group passes.
        Assert.True(evaluator.Evaluate(rule, new Dictionary<string, string> { ["tutar"] = "9.999", ["il"] = "istanbul", ["aciklama"] = "acil" }));
        Assert.False(evaluator.Evaluate(rule, new Dictionary<string, string> { ["tutar"] = "9.999", ["il"] = "istanbul" }));
        // An empty rule passes, while broken JSON fails instead of throwing.
        Assert.True(evaluator.Evaluate("", new Dictionary<string, string>()));
        Assert.False(evaluator.Evaluate("{\"field\":", new Dictionary<string, string>()));
    }

    [Fact]
    public void Layouts_parse_in_either_key_case_and_a_broken_one_is_reported_not_thrown()
    {
        using var host = new TestHost();
        using var scope = host.Scope();
        var parser = scope.Get<ITemplateLayoutParser>();

        // Keys are given both in camel case and in Pascal case; no page size is given, so A4 is
        // expected.
        var layout = parser.Parse("""{"SchemaVersion":2,"page":{"orientation":"landscape"},"Blocks":[{"id":"h","type":"heading","text":"İZİN"},{"Id":"f","Type":"field","FieldKey":"ad"}]}""");

        Assert.Equal(("landscape", "A4"), (layout.Page.Orientation, layout.Page.Size));
        Assert.Equal(["heading", "field"], layout.Blocks.Select(x => x.Type));
        Assert.Equal("ad", layout.Blocks[1].FieldKey);
        // A broken layout returns false with an empty layout rather than null, and an error
        // message.
        Assert.False(parser.TryParse("{\"blocks\": [", out var empty, out var error));
        Assert.Empty(empty.Blocks);
        Assert.False(string.IsNullOrWhiteSpace(error));
        Assert.Throws<InvalidOperationException>(() => parser.Parse(" "));
    }

    [Fact]
    public void Values_are_formatted_by_field_type_in_turkish()
    {
        using var host = new TestHost();
        using var scope = host.Scope();
        var formatter = scope.Get<ITemplateValueFormatter>();
        static FormTemplateFieldDto Field(FormFieldType type, string? formatting = null) => new(Guid.NewGuid(), "alan", "Alan", type, false, 0) { FormattingJson = formatting };

        // With no formatting the currency gets two decimals and TL; "1234.5" becomes "1.234,50
        // TL".
        Assert.Equal("1.234,50 TL", formatter.Format(Field(FormFieldType.Currency), "1234.5"));
        // The Turkish input "1.234,50" is read as 1234.5 and shown with one decimal in EUR.
        Assert.Equal("1.234,5 EUR", formatter.Format(Field(FormFieldType.Currency, """{"decimals":1,"currency":"EUR"}"""), "1.234,50"));
        Assert.Equal("05.03.2024", formatter.Format(Field(FormFieldType.Date), "2024-03-05"));
        Assert.Equal("5 Mart 2024", formatter.Format(Field(FormFieldType.Date, """{"format":"d MMMM yyyy"}"""), "05.03.2024"));
        // "on" counts as yes and "hayir" without the dotless i counts as no.
        Assert.Equal(("Evet", "Hayır"), (formatter.Format(Field(FormFieldType.Boolean), "on"), formatter.Format(Field(FormFieldType.Boolean), "hayir")));
        Assert.Equal("Ankara, İzmir", formatter.Format(Field(FormFieldType.MultiSelect), """["Ankara","İzmir"]"""));
        Assert.Equal("serbest metin", formatter.Format(Field(FormFieldType.Text), "  serbest metin "));
    }

    [Fact]
    public void Every_starter_template_passes_validation_and_is_found_by_key()
    {
        using var host = new TestHost();
        using var scope = host.Scope();
        var starters = scope.Get<ITemplateStarterCatalog>();
        var validation = scope.Get<ITemplateValidationService>();

        // Lookup ignores case and returns the same instance.
        Assert.Same(starters.GetByKey("leave"), starters.GetByKey("LEAVE"));
        Assert.Null(starters.GetByKey("yok"));
        Assert.NotEmpty(starters.GetAll());
        foreach (var starter in starters.GetAll())
            Assert.Empty(validation.Validate(starter.Fields, starter.LayoutJson, FormTemplateSourceMode.VisualLayout));
        // The prepayment form's Turkish paragraph names the consultant, as its English one does.
        var prepayment = scope.Get<ITemplateLayoutParser>().Parse(starters.GetByKey("prepayment")!.LayoutJson);
        Assert.Contains("danisman", prepayment.Blocks.Single(x => x.Id == "turkish_text").Segments.Select(x => x.FieldKey));
    }

    [Fact]
    public void Validation_reports_duplicate_keys_missing_options_unknown_sources_fields_and_placeholders()
    {
        using var host = new TestHost();
        using var scope = host.Scope();
        // " AD " clashes with "ad" after trimming and case folding; the select field has no
        // options; the data source path is unknown.
        var fields = new List<EditableFormTemplateFieldDto>
        {
            new("ad", "Ad", FormFieldType.Text, true),
            new(" AD ", "Ad (tekrar)", FormFieldType.Text, false),
            new("tur", "Tür", FormFieldType.Select, true),
            new("birim", "Birim", FormFieldType.Text, false) { ValueMode = FormFieldValueMode.AutoReadOnly, DataSourcePath = "currentActor.unit" },
        };
        const string layout = """{"schemaVersion":2,"blocks":[{"id":"b1","type":"field","fieldKey":"soyad"}]}""";

        // "tarih" is a placeholder that no field defines, while the layout refers to "soyad",
        // which is no field.
        var issues = scope.Get<ITemplateValidationService>().Validate(fields, layout, FormTemplateSourceMode.VisualLayout, ["ad", "tarih"]);

        // The codes must come in exactly this order.
        Assert.Equal(["duplicate-field", "missing-choice-options", "unknown-data-source", "unknown-field-reference", "undefined-placeholder"], issues.Select(x => x.Code));
        // A key with surrounding spaces still defines its placeholder.
        Assert.Empty(scope.Get<ITemplateValidationService>().Validate([new(" basvuru_sahibi ", "Başvuru sahibi", FormFieldType.Text, true)], null, FormTemplateSourceMode.LegacyDocx, ["basvuru_sahibi"]));
    }
}
