parser grammar CalvaVelParser;

options { tokenVocab=CalvaVelLexer; }

main : script? Comment? EOF ;

script : scriptStatement (endOfLine scriptStatement)* ;

endOfLine : Comment? NewLine ;

scriptStatement : ( expression? | unverifiedBlock | branch | htmlBlock ) ;

expression
    : LParen expression RParen                                                  # ParenthesesExpression
    | (UnaryOperator | Minus | Plus) expression                                 # UnaryOpExpression
    | expression SixthLevelBinaryOperator expression                            # SixthLevelBinaryOpExpression
    | expression FifthLevelBinaryOperator expression                            # FifthLevelBinaryOpExpression
    | expression (FourthLevelBinaryOperator | Minus | Plus) expression          # FourthLevelBinaryOpExpression
    | expression ThirdLevelBinaryOperator expression                            # ThirdLevelBinaryOpExpression
    | expression (Eq | SecondLevelBinaryOperator) expression                    # SecondLevelBinaryOpExpression
    | expression FirstLevelBinaryOperator expression                            # FirstLevelBinaryOpExpression
    | expression ZeroLevelBinaryOperator expression                             # ZeroLevelBinaryOpExpression
    | If LParen expression ListSeparator expression (ListSeparator expression)? RParen  # TernaryExpression
    | Symbol LParen (expression (ListSeparator expression)*)? RParen            # FunctionCallExpression
    | NumberToken                                                               # NumberLiteral
    | BooleanToken                                                              # BooleanLiteral
    | StringToken                                                               # StringLiteral
    | Symbol                                                                    # Identifier
    ;

unverifiedBlock : BeginUnverifiedPerl perlText EndUnverifiedPerl ;

perlText : PerlWhitespace+ ( (PerlWhitespace | PerlContent)+? PerlWhitespace+ )? ;

htmlBlock : BeginHtml HtmlWhitespace+? ( htmlText? ( BeginScript script EndScript htmlText? )*? HtmlWhitespace+? )? EndHtml ;

htmlText : (HtmlWhitespace | HtmlInput)+? ;

branch : ifBranch ( endOfLine? elseIfBranch )* ( endOfLine? elseBranch )? ;

ifBranch : If LParen expression RParen endOfLine? block ;

elseIfBranch : ElseIf LParen expression RParen endOfLine? block ;

elseBranch : Else endOfLine? block ;

block : LCurlyBrace endOfLine? blockStatement? ( endOfLine | endOfLine blockStatement )* endOfLine? RCurlyBrace Comment? ;

blockStatement : ( expression? | unverifiedBlock | branch | htmlBlock ) ;
